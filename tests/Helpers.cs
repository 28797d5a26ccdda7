using System;
using System.IO;
using commonlib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One registry folder for the test run, and writes into it through the project's Registry.
/// </summary>
static class TestEnv
{
    public const long HKLM = -2147483646L;
    public const long HKCU = -2147483647L;
    public const uint KEY_ALL_ACCESS = 0xF003F;
    public static readonly string Root = Path.Combine(Path.GetTempPath(), "wltest-" + Guid.NewGuid().ToString("N"));

    static TestEnv()
    {
        Directory.CreateDirectory(Root);
        Environment.SetEnvironmentVariable("WL_REGISTRY", Path.Combine(Root, "registry"));
    }

    public static void Init()
    {
    }

    public static void Set(long hive, string path, string name, object value)
    {
        using (Registry reg = new Registry(hive))
        {
            reg.Create(hive, path, KEY_ALL_ACCESS);
            Assert.Equal(0u, reg.LastErr);
            if (value is string)
                reg.SetStringValue(name, (string)value);
            else
                reg.SetDWORDValue(name, Convert.ToUInt32(value));
            Assert.Equal(0u, reg.LastErr);
        }
    }

    /// <summary>
    /// A network adapter under the class key, wireless when medium is 9.
    /// </summary>
    public static void AddAdapter(string index, string name, uint medium)
    {
        string key = AdapterParam.NET_CLASS_KEY + "\\" + index;
        Set(HKLM, key, "NetCfgInstanceId", name);
        Set(HKLM, key, "DriverDesc", "Adapter " + index);
        Set(HKLM, key, "DriverDate", "1-2-2020");
        Set(HKLM, key, "DriverVersion", "5.10.1." + index);
        Set(HKLM, key, "*PhysicalMediaType", medium);
    }
}
