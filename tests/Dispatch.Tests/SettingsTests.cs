/*
 * Checks that the process-wide persistent KVStore writes each change to Dispatch.bin beside its
 * assembly, and that Load brings the stored values back.
 */
using System.IO;
using System.Reflection;
using Dispatch.Common;
using Xunit;

namespace Dispatch.Tests
{
    /// <summary>
    /// Settings reach Dispatch.bin and come back at the next load.
    /// </summary>
    public class SettingsTests
    {
        [Fact]
        public void Setting_is_saved_to_Dispatch_bin_and_loaded_back()
        {
            string file = Path.Combine(Path.GetDirectoryName(typeof(KVStore).Assembly.Location), "Dispatch.bin");
            // Deleting the file first means the later File.Exists check can only pass if
            // AddOrUpdate wrote it.
            File.Delete(file);

            KVStore.PermInstance.AddOrUpdate("Colour", "Red");

            Assert.True(File.Exists(file));
            // Memory is emptied before Load, so "Red" can only come back from the file.
            KVStore.PermInstance.Clear();
            KVStore.Load();
            Assert.Equal("Red", KVStore.PermInstance.Get("Colour"));
        }

        [Fact]
        public void AddIfKeyEmpty_fills_a_blank_value_and_keeps_a_set_one()
        {
            KVStore.PermInstance.AddOrUpdate("Blank", " ");
            KVStore.PermInstance.AddOrUpdate("Set", "kept");

            // A value of only whitespace counts as empty here and is replaced.
            KVStore.PermInstance.AddIfKeyEmpty("Blank", "filled");
            KVStore.PermInstance.AddIfKeyEmpty("Set", "lost");
            KVStore.PermInstance.AddIfKeyEmpty("Missing", "added");

            // Reloading checks that the fills reached the file, not just memory.
            KVStore.Load();
            Assert.Equal("filled", KVStore.PermInstance.Get("Blank"));
            Assert.Equal("kept", KVStore.PermInstance.Get("Set"));
            Assert.Equal("added", KVStore.PermInstance.Get("Missing"));
        }
    }
}
