/*
 * Pairs a version string with the upgrade option that applies to it.
 */
using System;
using SyveRio.Shared.Enums;
namespace SyveRio.Shared
{
    public class AppVersion
    {
        public string Version { get; set; }
        public UpgradeOptions UpgradeOption { get; set; }
    }
}
