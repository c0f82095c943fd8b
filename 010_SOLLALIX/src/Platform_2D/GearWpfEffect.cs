/*
 * Static class that holds only its name constant.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace SOLLALIX.Platform_2D
{
	internal static class GearWpfEffect
	{
		private const string Name = "GearWpfEffect";
	}
}
