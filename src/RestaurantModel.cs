/*
 * Plain data holder for one restaurant's details: every property is a public get/set with no
 * checks, and the empty constructor leaves them at their defaults.
 */
using UnityEngine;

public class RestaurantModel {
    public string Name { get; set; }
    public Sprite SpriteRestaurant { get; set; }
    public string Address { get; set; }
    public string Description { get; set; }
    public string Cuisine { get; set; }
    public string Serve { get; set; }
    public string Hours { get; set; }
    public string GoodFor { get; set; }
    public string Price { get; set; }
    public DiscountModel Discount {get;set;}

    public RestaurantModel(){

    }

}
