using UnityEngine;

/// <summary>
/// Plain data row; every field, including name and info, is an int, and nothing here checks ranges.
/// </summary>
public class Rank
{
    public int id;                          // id
    public int name;                        // jméno
    public int info;                        // popis   
    public int rankType;                    // 0-voják/1-politic/2-vertrex
    public int claimCost;                   // cena pro claimnuti ranku
    public int appointCost;                 // cena pro do hodnosti
    public int dismissCost;                 // cena pro do hodnosti
    public int fleetLimit;                  // max počet fleet u daného Ranku
    public int military;                    // vojenská forma - počet ap navíc jak často se klikaj move a attack tlačítka
    public int intellect;                   // intelektual - zkušenosti navíc a.i. lepší mineš
    public int admin;                       // administrativa - systémové řízení --> zmenzuje upkeep fleet, pošle nabídky do herního systému 
}
