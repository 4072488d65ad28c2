/*
 * Reports which of the parking spots, kept in unlock order, are unlocked (object active in the
 * hierarchy) or free; Awake registers the first controller as Instance, and SetHypermode shows or
 * hides the effect object.
 */
using UnityEngine;

public class ParkingController : MonoBehaviour
{
    public static ParkingController Instance;

    [Tooltip("In unlock order.")]
    [SerializeField] ParkingSpot[] spots;
    [SerializeField] GameObject hypermodeEffect;

    public ParkingSpot[] Spots { get { return spots; } }

    public ParkingSpot LastUnlockedSpot
    {
        get
        {
            ParkingSpot last = null;
            // Keeps the last active spot in array order, so with A and B active out of A, B, C it
            // returns B; null when none is active.
            foreach (ParkingSpot spot in spots)
            {
                if (spot.gameObject.activeInHierarchy)
                {
                    last = spot;
                }
            }
            return last;
        }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        ParkingSpotsGrid.Instance.CheckVerticalTileCount();
        ParkingSpotsGrid.Instance.CheckHorizontalTileCount();
    }

    public ParkingSpot GetFirstAvailableSpot()
    {
        foreach (ParkingSpot spot in spots)
        {
            if (spot.gameObject.activeInHierarchy && spot.ParkedCar == null)
            {
                return spot;
            }
        }
        return null;
    }

    public void SetHypermode(bool _active)
    {
        hypermodeEffect.SetActive(_active);
    }
}
