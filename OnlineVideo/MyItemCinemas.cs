/*
 * Declares an empty class with only a parameterless constructor.
 */
using PDSA.Common;

namespace OnlineVideo
{
	class MyItemCinemas
	{
		public MyItemCinemas()
		{
		}
	}
}
