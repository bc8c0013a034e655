using UnityEngine;

public class Proposal
{
    public int commanderId; //vlastník
    public int typeId; //Financni Instrument
    public int goods; //azda ne?
    public int location; //azda ne?
    public int paybackTime; //kolik týdnů potrvá než banka vyplatí
    public int amount; //kolik je vloženo do tohohle 
    public int profitRate; //pomer % profit/cost
    public int failRate; //Riziko že investice nedopadne.0-3
    public Proposal() {
        commanderId = 0;
        typeId = 0;
        goods = 0;
        location = 0;
        paybackTime = 0;
        amount = 0;
        profitRate = 0;
        failRate = 0;
    }
    /// <summary>
    /// Expects at least eight values in field order; a shorter array throws
    /// IndexOutOfRangeException, and entries past index 7 are ignored.
    /// </summary>
    public Proposal(int[] data)
    {
        commanderId = data[0];
        typeId = data[1];
        goods = data[2];
        location = data[3];
        paybackTime = data[4];
        amount = data[5];
        profitRate = data[6];
        failRate = data[7];
    }
}
