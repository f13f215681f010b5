/*
 * Each test sets up QPUpdate_Home and its config files, or only the registry. It then checks which
 * IVersion type VersionFactory.NewInstance() returns and which installed version
 * GetMajorSysCurVersion() reports. Configs are overwritten within a test, and a new instance is
 * made after each rewrite.
 */
using System;
using System.IO;
using Xunit;
using static Renlera.QP.Update.CheckVersion.Tests.Sandbox;

namespace Renlera.QP.Update.CheckVersion.Tests
{
	/// <summary>
	/// Which checker VersionFactory.NewInstance() picks, and the installed version that it reads.
	/// </summary>
	public class VersionFactoryTests
	{
		[Fact]
		public void WithoutQPUpdateHomeTheSoapCheckerReadsTheRegistry()
		{
			Environment.SetEnvironmentVariable("QPUpdate_Home",null);
			// Creates the Common key with no values; only Update's curVersion is set.
			QuickPassKey("Common");
			QuickPassKey("Update").SetValue("curVersion","4.1.2.0");

			IVersion version=VersionFactory.NewInstance();

			Assert.IsType<SoapUpdateVersion>(version);
			Assert.Equal("4.1.2.0",version.GetMajorSysCurVersion());
			// The same instance is read again after the value is deleted, and it then reports the
			// default 1.0.0.0.
			QuickPassKey("Update").DeleteValue("curVersion");
			Assert.Equal("1.0.0.0",version.GetMajorSysCurVersion());
		}

		[Fact]
		public void WithQPUpdateHomeButNoConfigThereIsNoChecker()
		{
			Home();
			Assert.Null(VersionFactory.NewInstance());
		}

		[Fact]
		public void OldConfigGivesItsOnlySystemOrTheLastUpdatedOne()
		{
			string home=Home();
			OldConfig(home,"",InstallOld(home,"QP","2.0.0.0"));
			Assert.IsType<EUSVersion>(VersionFactory.NewInstance());
			Assert.Equal("2.0.0.0",VersionFactory.NewInstance().GetMajorSysCurVersion());

			// With several MajorSys elements, LastUpdateObject QM picks QM's 3.0.0.0.
			OldConfig(home,"QM",InstallOld(home,"QP","2.0.0.0"),InstallOld(home,"QM","3.0.0.0"),InstallOld(home,"QN",null));
			Assert.Equal("3.0.0.0",VersionFactory.NewInstance().GetMajorSysCurVersion());

			// QN was installed without a ClientInfo.xml, so its version reads as 1.0.0.0.
			OldConfig(home,"QN",InstallOld(home,"QP","2.0.0.0"),InstallOld(home,"QN",null));
			Assert.Equal("1.0.0.0",VersionFactory.NewInstance().GetMajorSysCurVersion());
		}

		[Fact]
		public void NewConfigGivesTheLastUpdatedSystemOrOnAFirstRunTheFirst()
		{
			string home=Home();
			// An empty LastUpdateSystem with two systems falls back to the first listed, QP.
			NewConfig(home,"",InstallNew(home,"QP","2.0.0.0"),InstallNew(home,"QM","3.0.0.0"));
			Assert.IsType<EUSVersion>(VersionFactory.NewInstance());
			Assert.Equal("2.0.0.0",VersionFactory.NewInstance().GetMajorSysCurVersion());

			NewConfig(home,"QP",InstallNew(home,"QP","2.0.0.0"));
			Assert.Equal("2.0.0.0",VersionFactory.NewInstance().GetMajorSysCurVersion());

			// No System element at all, or a last-updated name that matches none, gives null.
			NewConfig(home,"");
			Assert.Null(VersionFactory.NewInstance());
			NewConfig(home,"QX",InstallNew(home,"QP","2.0.0.0"));
			Assert.Null(VersionFactory.NewInstance());
		}
	}
}
