using System;
using System.Runtime.InteropServices;

/// <summary>
/// 格子点 UNDO 情報の種類
/// </summary>
internal enum tag_ENABLE_ID
{
	IDUD_PT_POS = 0,		// 格子点の移動
	IDUD_BTN_XYPOS = 1,		// 全体移動
	IDUD_BTN_REV_H = 3,		// 左右反転
	IDUD_BTN_REV_V = 4		// 上下反転
}

/// <summary>
/// 格子点位置決め情報（UNDO スタックの 1 要素）
/// </summary>
internal struct tag_ATPOINT
{
	public int xs;					// 移動量、格子点の移動では元の座標
	public int ys;
	public int x_idx;				// 移動した格子点
	public int y_idx;
	public tag_ENABLE_ID style;
}

/// <summary>
/// tag_ATPOINT のスタック
/// </summary>
internal struct clsStack
{
	public unsafe void* stackTop;	// 要素の配列
	public int stackPointer;		// 最上位の要素、空の時は -1
	public int stackSize;			// 確保済みの要素数
}

internal static class Module1
{
	/// <summary>
	/// Marshal.AllocHGlobal で確保したメモリを解放する
	/// </summary>
	public unsafe static void delete(void* p)
	{
		if (p != null)
		{
			Marshal.FreeHGlobal((IntPtr)p);
		}
	}

	/// <summary>
	/// tag_ATPOINT を 1 つスタックに積む。一杯の時は配列を広げる
	/// </summary>
	public unsafe static void StackPush(clsStack* stack, void* data)
	{
		if (stack->stackPointer + 1 >= stack->stackSize)
		{
			int size = (stack->stackSize == 0) ? 64 : stack->stackSize * 2;
			IntPtr bytes = (IntPtr)(size * sizeof(tag_ATPOINT));
			if (stack->stackTop == null)
			{
				stack->stackTop = (void*)Marshal.AllocHGlobal(bytes);
			}
			else
			{
				stack->stackTop = (void*)Marshal.ReAllocHGlobal((IntPtr)stack->stackTop, bytes);
			}
			stack->stackSize = size;
		}
		stack->stackPointer++;
		((tag_ATPOINT*)stack->stackTop)[stack->stackPointer] = *(tag_ATPOINT*)data;
	}

	// std.NativeBuffer は 24 バイトの文字列: 0-15 が文字 (15 文字まで) かヒープのポインタ、
	// 16 が文字数、20 が確保済みの文字数 (16 以上ならヒープ)
	private const uint BUF_SIZE = 16;

	private unsafe static byte* Text(std.NativeBuffer* s)
	{
		return (*(uint*)((byte*)s + 20) < BUF_SIZE) ? (byte*)s : *(byte**)s;
	}

	/// <summary>
	/// 構築済みの文字列のヒープを解放し、newsize 文字を残して内部バッファに戻す
	/// </summary>
	public unsafe static void Tidy(std.NativeBuffer* target, bool built, uint newsize)
	{
		byte* p = (byte*)target;
		if (built && BUF_SIZE <= *(uint*)(p + 20))
		{
			byte* heap = *(byte**)p;
			Buffer.MemoryCopy(heap, p, BUF_SIZE, newsize);
			Marshal.FreeHGlobal((IntPtr)heap);
		}
		*(uint*)(p + 20) = BUF_SIZE - 1;
		*(uint*)(p + 16) = newsize;
		p[newsize] = 0;
	}

	/// <summary>
	/// source の pos 文字目から最大 count 文字を target にコピーする
	/// </summary>
	public unsafe static void Assign(std.NativeBuffer* target, std.NativeBuffer* source, uint pos, uint count)
	{
		uint size = *(uint*)((byte*)source + 16);
		if (pos > size)
		{
			throw new ArgumentOutOfRangeException("pos");
		}
		uint num = Math.Min(count, size - pos);
		byte* src = Text(source) + pos;
		byte* p = (byte*)target;
		if (*(uint*)(p + 20) < num)
		{
			byte* heap = (byte*)Marshal.AllocHGlobal((IntPtr)(num + 1));
			Buffer.MemoryCopy(src, heap, num, num);
			Tidy(target, true, 0);
			*(byte**)p = heap;
			*(uint*)(p + 20) = num;
		}
		else
		{
			Buffer.MemoryCopy(src, Text(target), num, num);
		}
		*(uint*)(p + 16) = num;
		Text(target)[num] = 0;
	}
}
