/*
 * Holds one record of point lists, one per surface or orbital placement category, together with an
 * id and two size values; the constructor starts every list empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlanetBuildingPos
{
    public int id;
    public List<Point> surfaceBuilding;
    public List<Point> surfaceDefence;
    public List<Point> surfaceSpecial;
    public List<Point> orbitalBuilding;
    public List<Point> orbitalFort;
    public List<Point> orbitalMine;
    public List<Point> orbitalReef;
    public int surfaceSize;
    public int battleMapSize;

    public PlanetBuildingPos()
    {
        // Lists start empty rather than null, so callers can add points right away.
        surfaceBuilding = new List<Point>();
        surfaceDefence = new List<Point>();
        surfaceSpecial = new List<Point>();
        orbitalBuilding = new List<Point>();
        orbitalFort = new List<Point>();
        orbitalMine = new List<Point>();
        orbitalReef = new List<Point>();
    }
}
