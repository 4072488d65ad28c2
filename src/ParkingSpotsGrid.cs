/*
 * Sizes the parking grid's RectTransform to its active rows and replays a pop-in scale tween for
 * each row that has active spots. Each row is expected to hold at least three children, as both
 * loops index children 0 to 2.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ParkingSpotsGrid : MonoBehaviour
{
    /// <summary>
    /// Only the first instance to wake registers itself.
    /// </summary>
    public static ParkingSpotsGrid Instance = null;

    public GameObject[] parkingSpotRows;

    RectTransform rectTransform;

    private void Awake() 
    {
        rectTransform = GetComponent<RectTransform>();

        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Update()
    {
    }

    public void CheckVerticalTileCount()
    {
        float newVerticalTileCount = 0;

        for (int i = 0; i < parkingSpotRows.Length; i++)
        {
            if (parkingSpotRows[i].activeSelf)
            {
                newVerticalTileCount++;
            }
        }
        // Height is the active row count minus a tenth of it, in float; 5 active rows give 4.5,
        // while the width stays 3.5.
        newVerticalTileCount = newVerticalTileCount - (newVerticalTileCount / 10);
        
        rectTransform.sizeDelta = new Vector2(3.5f,newVerticalTileCount);
    }

    public void CheckHorizontalTileCount()
    {
        for (int i = 0; i < parkingSpotRows.Length; i++)
        {
            // A row whose every child is one of its three active spots pops to 0.75 scale; a
            // partly active row pops to 1; a row with no active spot is left alone.
            if (parkingSpotRows[i].transform.childCount == GetActiveChildCountRow(i))
            {
                for (int x = 0; x < 3; x++)
                {
                    parkingSpotRows[i].transform.GetChild(x).GetComponent<RectTransform>().localScale = Vector3.zero;

                    parkingSpotRows[i].transform.GetChild(x).GetComponent<RectTransform>().DOScale(0.75f, 0.25f).SetEase(Ease.OutBounce).SetAutoKill();
                }

                // Toggling childControlWidth off and on makes the layout group register a change
                // and recompute child widths.
                parkingSpotRows[i].GetComponent<HorizontalLayoutGroup>().childControlWidth = false;
                parkingSpotRows[i].GetComponent<HorizontalLayoutGroup>().childControlWidth = true;
            }
            else if (GetActiveChildCountRow(i) >= 1)
            {
                for (int x = 0; x < 3; x++)
                {
                    parkingSpotRows[i].transform.GetChild(x).GetComponent<RectTransform>().localScale = Vector3.zero;

                    parkingSpotRows[i].transform.GetChild(x).GetComponent<RectTransform>().DOScale(1f, 0.25f).SetEase(Ease.OutBounce).SetAutoKill();
                }

                parkingSpotRows[i].GetComponent<HorizontalLayoutGroup>().childControlWidth = false;
                parkingSpotRows[i].GetComponent<HorizontalLayoutGroup>().childControlWidth = true;
            }
        }
    }

    /// <summary>
    /// Counts active objects among the row's first three children only.
    /// </summary>
    int GetActiveChildCountRow(int _index)
    {
        int activeSpotsCount = 0;

        for (int i = 0; i < 3; i++)
        {
            if (parkingSpotRows[_index].transform.GetChild(i).gameObject.activeSelf)
            {
                activeSpotsCount++;
            }
        }

        return activeSpotsCount;
    }
}
