using System.IO;
using Xunit;

namespace WinampX {

	/// <summary>
	/// Drives the stand-in player (stubs/user32.c) through winamp.txt in the working folder,
	/// so all tests stay in this one class and run one at a time.
	/// </summary>
	public class WinampControlTests {

		private const string PLAYER = "winamp.txt";
		private readonly WinampControl winamp = new WinampControl();

		//// Transport
		[Fact]
		public void TransportMovesBetweenTracksAndStops() {
			File.WriteAllText(PLAYER, "1 0 200 120000\n240 First song\n180 Second song\n");
			Assert.True(winamp.Stop());
			Assert.Equal(0, winamp.GetPos());
			Assert.True(winamp.Next());
			Assert.Equal("2. Second song", winamp.GetTitle());
			Assert.True(winamp.Prev());
			Assert.Equal("1. First song", winamp.GetTitle());
		}

		//// Title
		[Fact]
		public void TitleIsHtmlEncoded() {
			File.WriteAllText(PLAYER, "0 0 200 0\n200 Rock & <Roll>\n");
			Assert.Equal("1. Rock &amp; &lt;Roll&gt;", winamp.GetTitle());
		}

		//// Volume
		[Fact]
		public void VolumeIsSetThenRead() {
			File.WriteAllText(PLAYER, "0 0 200 0\n240 First song\n");
			winamp.SetVolume(128);
			Assert.Equal(128, winamp.GetVolume());
		}

		//// Position
		[Fact]
		public void PositionIsScaledTo255() {
			File.WriteAllText(PLAYER, "0 0 200 0\n240 First song\n");
			Assert.True(winamp.Play());
			winamp.SetPos(128);
			Assert.True(winamp.Pause());
			Assert.Equal(127, winamp.GetPos());
		}

		//// Error paths
		[Fact]
		public void NoPlayerSendsNothing() {
			File.Delete(PLAYER);
			Assert.False(winamp.Play());
			Assert.Equal("Click to run Winamp", winamp.GetTitle());
			Assert.Equal(0, winamp.GetVolume());
		}

		[Fact]
		public void EmptyPlaylistIsNotPlaying() {
			File.WriteAllText(PLAYER, "1 0 200 0\n");
			Assert.Equal("  Not playing", winamp.GetTitle());
		}

	}

}
