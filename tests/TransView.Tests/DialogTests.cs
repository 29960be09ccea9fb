/*
 * Drives dialogs and main-form methods through reflection. One test checks that the division
 * dialog writes only on OK, another that DlgPosSet accepts only whole numbers within int range,
 * and ParamTests checks a parameter-file round trip and that malformed files are rejected.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace TransView.Tests
{
	public class DialogTests
	{
		private static void SetDivisions(DlgDivideSet dlg, int x, int y, string button)
		{
			// Show fires Load, which copies the current divisions into the spin boxes; setting the
			// values afterwards keeps Load from overwriting them.
			dlg.Show();
			Helpers.Get<NumericUpDown>(dlg, "numericUpDown_divnum_x").Value = x;
			Helpers.Get<NumericUpDown>(dlg, "numericUpDown_divnum_y").Value = y;
			Helpers.Call(dlg, button, null, EventArgs.Empty);
		}

		[Fact]
		public void DivideSetWritesTheDivisionsOnOkOnly()
		{
			// FreshData restores the defaults of 8 x 6, which the assertions after Cancel expect.
			CData cData = Helpers.FreshData();
			using (DlgDivideSet dlg = new DlgDivideSet())
			{
				SetDivisions(dlg, 4, 3, "button_cancel_Click");
			}
			Assert.Equal(8, cData.divnum_X);
			Assert.Equal(6, cData.divnum_Y);
			Assert.False(cData.prm_changed);

			using (DlgDivideSet dlg = new DlgDivideSet())
			{
				SetDivisions(dlg, 4, 3, "button_ok_Click");
			}
			Assert.Equal(4, cData.divnum_X);
			Assert.Equal(3, cData.divnum_Y);
			Assert.True(cData.prm_changed);
		}

		[Fact]
		public void GridCellsTakeWholeNumbersOnly()
		{
			using (DlgPosSet dlg = new DlgPosSet())
			{
				// A leading minus sign is accepted, so negative whole numbers pass.
				Assert.True((bool)Helpers.Call(dlg, "CheckGridViewPramData", "-12"));
				Assert.False((bool)Helpers.Call(dlg, "CheckGridViewPramData", "abc"));
				Assert.False((bool)Helpers.Call(dlg, "CheckGridViewPramData", "1.5"));
				Assert.False((bool)Helpers.Call(dlg, "CheckGridViewPramData", ""));
				// Eleven digits exceed the int range and are rejected even though they are whole.
				Assert.False((bool)Helpers.Call(dlg, "CheckGridViewPramData", "99999999999"));
			}
		}
	}

	public class ParamTests : FormTest
	{
		[Fact]
		public void SavedGridComesBackAndAMalformedFileChangesNothing()
		{
			CMesh cMesh = Helpers.Get<CMesh>(form, "cMesh");
			cMesh.XYposIncDec(2, 1);
			cData.mesh[3][2].x = 123;
			cData.reversal_h = true;
			var saved = Helpers.Grid(cData);
			string path = Helpers.TempFile(".prm");
			Helpers.Call(form, "saveParamfile", path);
			// Saving clears prm_changed.
			Assert.False(cData.prm_changed);

			cMesh.SetDef();
			cData.reversal_h = false;
			Helpers.Call(form, "loadParamfile", path);
			Assert.Equal(saved, Helpers.Grid(cData));
			Assert.True(cData.reversal_h);
			Assert.False(Helpers.Get<Button>(form, "button_undo").Enabled);
			Assert.Equal(Path.GetFileName(path), Helpers.Get<Label>(form, "label_prm_name_2").Text);

			string bad = Helpers.TempFile(".prm");
			// A file that ends after only a few values must raise FormatException.
			File.WriteAllText(bad, "4\n3\n0\n0\n1 2\n");
			Assert.Throws<FormatException>(() => Helpers.Call(form, "loadParamfile", bad));
			// Turning 123 into 12a leaves one number that does not parse.
			File.WriteAllText(bad, File.ReadAllText(path).Replace("123", "12a"));
			Assert.Throws<FormatException>(() => Helpers.Call(form, "loadParamfile", bad));
			// After both failed loads the grid is still the saved one, so a failing load leaves
			// the current grid unchanged.
			Assert.Equal(saved, Helpers.Grid(cData));
		}
	}
}
