/*
 * Keeps a list of objects and, when disposed, calls Dispose on each entry that implements
 * IDisposable, skipping the rest.
 */
using System;
using System.Collections.Generic;

namespace msclr.interop
{
	internal class marshal_context : IDisposable
	{
		internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

		/// <summary>
		/// Entries are disposed in list order, and the list itself is left unchanged.
		/// </summary>
		private void CleanUp()
		{
			foreach (object clean_up_item in _clean_up_list)
			{
				IDisposable disposable = clean_up_item as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				CleanUp();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
