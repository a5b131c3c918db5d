/*
 * STAND-IN for the outside ClsEncriptar library, which is not to be had here. Desencriptar hands
 * its input back, so the configuration on this machine holds its connection string in plain text.
 */
namespace ClsEncriptar
{
    public class Encripto
    {
        public string Desencriptar(string texto)
        {
            return texto;
        }
    }
}
