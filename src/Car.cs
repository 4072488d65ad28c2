/*
 * Keeps a car's level, spot and gift-wrap state, and each frame eases its position toward its
 * parking spot. SpawnNewCar sets the level and the spot.
 */
using UnityEngine;

public class Car : MonoBehaviour
{
    public bool isGiftBox;
    public bool giftWrapped;
    public SpriteRenderer giftWrapping;
    public Sprite giftWrappingShadow;
    [SerializeField] float moveSpeed = 10f;

    public int Level { get; set; }
    public ParkingSpot CurrParkingSpot { get; set; }

    void Update()
    {
        transform.position = Vector3.Lerp(transform.position, CurrParkingSpot.transform.position, moveSpeed * Time.deltaTime);
    }
}
