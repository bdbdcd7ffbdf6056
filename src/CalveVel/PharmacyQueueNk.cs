namespace CalveVel
{
    /// <summary>SelectQueue's pharmacy screen for PharmacySystem 13: PharmacyQueue as it is.</summary>
    public class PharmacyQueueNk : PharmacyQueue
    {
    }
}
