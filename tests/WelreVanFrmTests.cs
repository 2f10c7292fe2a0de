using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZaldeTia.Tests
{
	public class WelreVanFrmTests
	{
		internal static T Get<T>(object o, string field)
		{
			return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}

		[Fact]
		public void MainWindowShowsWithInnerPanelAndMeasuredTitle()
		{
			using (WelreVanFrm form = new WelreVanFrm())
			{
				form.Show();
				Application.DoEvents();

				Assert.True(form.Visible);
				Assert.Same(form, Get<PanelCtrl>(form, "pnlContainer").Parent);
				Assert.Equal("MDWorkstation - Accession: 934117", Get<string>(form, "_displayableTitle"));
				Assert.True(Get<int>(form, "_titleWidth") > 75);
			}
		}
	}
}
