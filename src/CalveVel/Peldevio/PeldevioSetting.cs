/*
 * Adds nothing to SharedPeldevioSetting; it gives that class a name in CalveVel.Peldevio.
 */
using SharedClass.PeldevioSetting;

namespace CalveVel.Peldevio
{
    class PeldevioSetting : SharedPeldevioSetting
    {
    }
}
