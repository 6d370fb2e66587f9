/*
 * Plain holder for one store product's id, title, description and display price.
 */
using UnityEngine;

public class PurchasItem
{

    public string Identifer { get; set; }

    public string Title { get; set; }

    public string Description { get; set; }

    public string Price { get; set; }
}
