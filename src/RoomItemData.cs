/*
 * Holds one room item's room type, texture, name, explanation and price, with no logic.
 */
using UnityEngine;

public class RoomItemData
{
    public RoomType roomType;
    public Texture2D texture;
    public string name;
    public string explanation;
    public int price;
}
