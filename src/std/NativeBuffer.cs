using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace std
{
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 24)]
	[UnsafeValueType]
	internal struct NativeBuffer
	{
		/// <summary>
		/// Bytes 16–23 of the 24-byte target are zeroed before Tidy and Assign run on it.
		/// </summary>
		[SpecialName]
		public unsafe static void CopyFrom(NativeBuffer* target, NativeBuffer* source)
		{
			*(int*)((long)target + 16L) = 0;
			*(int*)((long)target + 20L) = 0;
			Module1.Tidy(target, false, 0u);
			Module1.Assign(target, source, 0u, uint.MaxValue);
		}

		[SpecialName]
		public unsafe static void Release(NativeBuffer* target)
		{
			Module1.Tidy(target, true, 0u);
		}
	}
}
