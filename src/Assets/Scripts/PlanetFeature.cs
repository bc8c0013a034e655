using UnityEngine;
/// <summary>
/// Plain data holder; both fields stay zero until assigned.
/// </summary>
public class PlanetFeature
{
    public int id;
    public int info;//některé specifické isnfo, aby se mohly ukázat popis
}
