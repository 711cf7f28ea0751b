/*
 * Declares an empty class, LeanDummy, in the DentedPixel namespace.
 */
namespace DentedPixel {
	public class LeanDummy
    {
	}
}
