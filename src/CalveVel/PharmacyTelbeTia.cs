namespace CalveVel
{
    /// <summary>SelectQueue's pharmacy screen for PharmacySystem 14 at other hospitals: PharmacyQueue as it is.</summary>
    public class PharmacyTelbeTia : PharmacyQueue
    {
    }
}
