/*
 * When active is set, Awake swaps art for this scene in a fixed order. It puts the currency layout
 * sprite on tagged objects, then applies material textures, UI image sprites and the first Image
 * in each listed prefab, and optionally recolours the parking spots. Each change list pairs a
 * target with its new asset.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Serializable so the pairs can be edited as lists in the Inspector.
/// </summary>
[System.Serializable]
public class MaterialChange{
    public Material material;
    public Texture texture;
}

[System.Serializable]
public class UIChange{
    public Image image;
    public Sprite sprite;
}

[System.Serializable]
public class PrefabChange{
    public GameObject prefab;
    public Sprite sprite;
}

public class SceneDependentGraphics : MonoBehaviour {
    public bool active;

    public List<MaterialChange> MaterialChanges;
    public List<UIChange> UIChanges;
    public List<PrefabChange> PrefabChanges;

    public Sprite currencyLayoutSprite;

    public bool recolorParkingSpots;
    public Color parkingSpotColor;

	void Awake ()
	{
        if (!active)
            return;
        
        UpdateCurrencyLayouts();

        UpdateMaterials();
        
        UpdateUI();        
        
        UpdatePrefabs();

        if (recolorParkingSpots)
            UpdateParkingSpots();
	}

    void UpdateParkingSpots()
    {
        // FindObjectsOfTypeAll also returns inactive objects and assets, so the scene-name check
        // keeps only spots in this component's scene.
        Object[] parkFabList = Resources.FindObjectsOfTypeAll(typeof(ParkingSpot));

        Debug.Log("Updating parking spots:" + parkFabList.Length);

        foreach (Object pfab in parkFabList)
        {
            ParkingSpot park = pfab as ParkingSpot;
            if(park.gameObject.scene.name == this.gameObject.scene.name) {
                park.gameObject.GetComponent<SpriteRenderer>().color = parkingSpotColor;
            }
        }
    }

    void UpdateMaterials()
    {
        foreach (var mat in MaterialChanges)
        {
            mat.material.mainTexture = mat.texture;
        }
    }

    void UpdateUI()
    {
        foreach (var ui in UIChanges)
        {
            ui.image.sprite = ui.sprite;
        }
    }

    void UpdatePrefabs()
    {
        foreach (var pfab in PrefabChanges)
        {
            // Only the first Image found on the prefab or its children gets the sprite; a prefab
            // without one logs a warning.
            Image img = pfab.prefab.GetComponentInChildren<Image>();
            if (img != null) {
                img.sprite = pfab.sprite;
                Debug.Log("Sprite set for prefab:" + pfab.prefab.name + " to sprite:" + pfab.sprite.name);
            }
            else
                Debug.LogWarning("Warning, image could not be found on prefab: " + pfab.prefab.name);
        }    
    }

    void UpdateCurrencyLayouts()
    {
        if (currencyLayoutSprite == null)
            return;

        // FindGameObjectsWithTag returns only active objects, so inactive currency layouts keep
        // their sprite.
        var uis = GameObject.FindGameObjectsWithTag("CurrencyLayout");
        foreach (var ui in uis)
        {
            Image img = ui.GetComponentInChildren<Image>();
            if (img != null)
            {
                img.sprite = currencyLayoutSprite;
            }
        }
    }
}
