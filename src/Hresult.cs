/*
 * Classifies HRESULT-style status codes: a negative value means failure, and zero or positive
 * means success.
 */
namespace Setup.Bootstrapper
{
	internal class Hresult
    {
        public static  bool Succeeded(int status)
        {
            if (status < 0) return false;
            return true;
        }

    }
}
