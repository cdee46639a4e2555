using torneTec.PlatformAdapterExample;
using Xunit;

namespace PlatformAdapterObjects.Tests
{
    // A platform product derives its extension from ExtensionBase and asks it which initial data files it takes.
    public class InitialDataFileTests
    {
        [Theory]
        [InlineData("Image.HEX", true)]
        [InlineData("data.s19", true)]
        [InlineData("notes.txt", false)]
        [InlineData("noextension", false)]
        public void SupportsInitialDataFileByExtension_GoesByTheExtensionIgnoringCase(string file, bool supported)
        {
            Assert.Equal(supported, new ExampleExtension().SupportsInitialDataFileByExtension(file));
        }
    }
}
