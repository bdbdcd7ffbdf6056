/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace SharedClass.His
{
    public class SharedPtNote
    {
        public SharedPtNote()
        {
        }
    }
}
