/*
 * The five map regions a pickup can belong to, set on each pickup through PickUpRegion.
 */
public enum Region
{
    Forest,
    City,
    Mountains,
    Caves,
    Desert
}
