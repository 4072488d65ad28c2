using DG.Tweening;
using UnityEngine;

/// <summary>
/// A spot is unlocked when its object is active.
/// </summary>
public class ParkingSpot : MonoBehaviour
{
    public DOTweenAnimation parkingSign;
    public SpriteRenderer occupiedSprite;

    /// <summary>
    /// Null while the spot is free.
    /// </summary>
    public Car ParkedCar { get; set; }
}
