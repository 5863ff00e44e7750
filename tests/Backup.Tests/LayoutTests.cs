using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

namespace Backup.Tests
{
    // Every marshalled class of the wrapper loads on 64-bit Mono and keeps the size and field
    // offsets that the first commit gave it (Layouts.tsv: type, size, field:offset ...).
    public class LayoutTests
    {
        [Fact]
        public void MarshalledClassesLoadWithTheirNativeLayout()
        {
            var assembly = typeof(Dtb).Assembly;
            foreach (var line in File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Layouts.tsv")))
            {
                var parts = line.Split('\t');
                var type = assembly.GetType(parts[0], true);
                Activator.CreateInstance(type);
                Assert.True(int.Parse(parts[1]) == Marshal.SizeOf(type), parts[0]);
                foreach (var field in parts[2].Split(' '))
                {
                    var pair = field.Split(':');
                    Assert.True(int.Parse(pair[1]) == (int)Marshal.OffsetOf(type, pair[0]), parts[0] + "." + pair[0]);
                }
            }
        }
    }
}
