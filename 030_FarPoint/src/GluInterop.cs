/*
 * Declares bindings to GLU entry points in glu32.dll through the alias Gl, which names
 * DllImportAttribute. It also adds a wrapper that takes arrays and ref doubles and pins them
 * before calling the pointer form of gluProject.
 */
using Gl = System.Runtime.InteropServices.DllImportAttribute;

// encapsulate GLU

internal static class GluInterop
{
	// GLU Library functions

	const string Path = "glu32.dll";

	[Gl(Path, EntryPoint = "gluLookAt")]
	unsafe public static extern void GluLookAt(double a, double b, double c, double d, double e, double f, double g, double h, double i);

	[Gl(Path, EntryPoint = "gluPerspective")]
	unsafe public static extern void GluPerspective(double a, double b, double c, double d);

	[Gl(Path, EntryPoint = "gluPickMatrix", SetLastError = true)]
	unsafe public static extern void GluPickMatrix(double a, double b, double c, double d, int[] e);

	[Gl(Path, EntryPoint = "gluUnProject", SetLastError = true)]
	unsafe public static extern int GluUnProject(double a, double b, double c, double[] d, double[] e, int[] f, ref double g, ref double h, ref double i);

	[Gl(Path, EntryPoint = "gluProject")]
	unsafe public static extern int GluProject(double a, double b, double c, double* d, double* e, int* f, double* g, double* h, double* i);

	/// <summary>
	/// Nested fixed blocks pin every array and ref argument so the garbage collector cannot move
	/// them while native code writes through the pointers. The native return value is passed back
	/// unchanged.
	/// </summary>
	public static unsafe int GluProjectSafe(double a, double b, double c, double[] d, double[] e, int[] f, ref double g, ref double h, ref double i)
	{
		fixed (double* j = d)
		{
			fixed (double* l = e)
			{
				fixed (int* n = f)
				{
					fixed (double* p = &g)
					{
						fixed (double* r = &h)
						{
							fixed (double* t = &i)
							{
								return GluInterop.GluProject(a, b, c, j, l, n, p, r, t);
							}
						}
					}
				}
			}
		}
	}
}
