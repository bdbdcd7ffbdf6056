/*
 * Reads the computer name once, on first use, and shares it as the key for saved choices.
 */
using SharedClass;

namespace CalveVel.Peldevio
{
    static class ClassTod
    {
        public static readonly string ComputerName = new SharedConnectData().ComputerName();
    }
}
