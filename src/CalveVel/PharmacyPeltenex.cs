namespace CalveVel
{
    /// <summary>SelectQueue's pharmacy screen for PharmacySystem 14 at hospital 10823: PharmacyQueue as it is.</summary>
    public class PharmacyPeltenex : PharmacyQueue
    {
    }
}
