/*
 * Checks the parking grid's layout and the Main scene's themed graphics. One test turns on a third
 * row of spots and expects the grid height and the new row's scale to follow. The other checks
 * sprites and colours after Awake alone.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ParkingAndGraphicsTests : GameTest
{
    [Fact]
    public void GridHeightFollowsActiveRowsAndSpotScaleRowFill()
    {
        StartMain();
        Seconds(0.3f);
        // Two active rows give a height of 1.8, that is 0.9 per row; the third row brings it to
        // 2.7.
        Assert.Equal(1.8f, scene.grid.GetComponent<RectTransform>().sizeDelta.y, 3);
        Assert.All(scene.spots.Take(6), s => Assert.Equal(0.75f, s.transform.localScale.x, 3));

        scene.grid.parkingSpotRows[2].SetActive(true);
        scene.spots[6].gameObject.SetActive(true);
        // The row and spot are switched on directly, so both tile counts are recomputed by hand
        // before the frames that resize.
        scene.grid.CheckVerticalTileCount();
        scene.grid.CheckHorizontalTileCount();
        Seconds(0.3f);
        Assert.Equal(2.7f, scene.grid.GetComponent<RectTransform>().sizeDelta.y, 3);
        // Only the new row fills to scale 1, while the first six spots keep 0.75.
        Assert.All(scene.spots.Skip(6).Take(3), s => Assert.Equal(1f, s.transform.localScale.x, 3));
        Assert.All(scene.spots.Take(6), s => Assert.Equal(0.75f, s.transform.localScale.x, 3));
        Assert.Same(scene.spots[6], scene.parking.LastUnlockedSpot);
    }

    [Fact]
    public void SceneGraphicsAreSwappedOnAwake()
    {
        // LoadMain runs no frames, so only Awake has run and the swap must happen there.
        LoadMain();
        Assert.Equal("road_city", scene.roadMaterial.mainTexture.name);
        Assert.Equal("background_city", scene.background.sprite.name);
        Assert.Equal("gold_truck_city", scene.goldTruck.GetComponentInChildren<Image>().sprite.name);
        Assert.Equal("currency_layout_city", scene.currencyIcon.sprite.name);
        Assert.All(scene.spots, s => Assert.Equal(scene.graphics.parkingSpotColor, s.GetComponent<SpriteRenderer>().color));
    }
}
