/*
 * Each test uses Sandbox to build a fresh QPUpdate_Home or registry values, and publishes the
 * server's ClientInfo.xml or fileinfo.xml under the shared ServerRoot. It then asks
 * VersionFactory.NewInstance() for a checker and asserts on IsNeedUpdate(). Configs and published
 * files are rewritten in place between asserts, and a new checker is made after each change, so
 * every assert sees the state that the lines before it left.
 */
using System;
using System.IO;
using Xunit;
using static Renlera.QP.Update.CheckVersion.Tests.Sandbox;

namespace Renlera.QP.Update.CheckVersion.Tests
{
	/// <summary>
	/// IsNeedUpdate() against the stand-in update server, through VersionFactory as a client calls it.
	/// </summary>
	public class UpdateCheckTests
	{
		[Fact]
		public void OldConfigComparesTheInstalledClientInfoWithTheServers()
		{
			string home=Home();
			// The empty LastUpdateObject with a single MajorSys still selects QA, installed at
			// 2.0.0.0.
			OldConfig(home,"",InstallOld(home,"QA","2.0.0.0"));
			Publish("QA","2.1.0.0");
			Assert.True(VersionFactory.NewInstance().IsNeedUpdate());
			Assert.True(File.Exists(Path.Combine(home,"QA.ClientInfo.xml")));//downloaded into LocalTmpPath
			Assert.True(VersionFactory.NewInstance(home).IsNeedUpdate());//the config that the last EUSVersion set
			Publish("QA","2.0.0.0");
			Assert.False(VersionFactory.NewInstance().IsNeedUpdate());
			OldConfig(home,"",InstallOld(home,"QA","1.9.0.0"));
			Publish("QA","1.10.0.0");
			Assert.True(VersionFactory.NewInstance().IsNeedUpdate());//compared by number, not as text

			OldConfig(home,"",InstallOld(home,"QB","2.0.0.0","C01"));
			Publish("QB","2.0.0.0");
			Publish("QB","2.1.0.0","C01");
			Assert.True(VersionFactory.NewInstance().IsNeedUpdate());
		}

		[Fact]
		public void NewConfigComparesTheInstalledClientInfoWithTheServers()
		{
			string home=Home();
			// Here the CusCode C02 comes from QC's SystemInfos.xml, not from a MajorSys attribute.
			NewConfig(home,"QC",InstallNew(home,"QC","2.0.0.0","C02"));
			Publish("QC","2.0.0.0");
			Publish("QC","2.1.0.0","C02");
			Assert.True(VersionFactory.NewInstance().IsNeedUpdate());
			Publish("QC","2.0.0.0","C02");
			Assert.False(VersionFactory.NewInstance().IsNeedUpdate());
		}

		[Fact]
		public void NewConfigAnswersForALastUpdatedSystemListedSecond()
		{
			string home=Home();
			// QF is the second System element and the one named in LastUpdateSystem; QE's server
			// copy matches its install, so a true result can only come from QF.
			NewConfig(home,"QF",InstallNew(home,"QE","2.0.0.0"),InstallNew(home,"QF","3.0.0.0"));
			Publish("QE","2.0.0.0");
			Publish("QF","3.1.0.0");
			Assert.Equal("3.0.0.0",VersionFactory.NewInstance().GetMajorSysCurVersion());
			Assert.True(VersionFactory.NewInstance().IsNeedUpdate());
		}

		[Fact]
		public void AFailedDownloadThrowsNamingTheFileAndTheCode()
		{
			string home=Home();
			OldConfig(home,"",InstallOld(home,"QZ","2.0.0.0"));
			// Nothing is published for QZ, so the server answers 404 and the download gives -1;
			// the exact type Exception is expected.
			Exception ex=Assert.Throws<Exception>(() => VersionFactory.NewInstance().IsNeedUpdate());
			Assert.Contains("QZ.ClientInfo.xml",ex.Message);
			Assert.Contains("-1",ex.Message);
		}

		[Fact]
		public void SoapComparesTheRegistryVersionWithTheHighestInFileinfo()
		{
			// With QPUpdate_Home unset, the factory gives the SOAP checker, which uses the
			// registry and Update/fileinfo.xml.
			Environment.SetEnvironmentVariable("QPUpdate_Home",null);
			Write(ServerRoot+"/Update/fileinfo.xml","<FileInfo><File><Name>a.dll</Name><Version>4.1.3.0</Version></File>"
				+"<File><Name>b.dll</Name><Version>4.1.1.0</Version></File></FileInfo>");
			QuickPassKey("Common").SetValue("RenleraServer",ServerURL+"/QuickPass/Service.asmx");
			QuickPassKey("Update").SetValue("curVersion","4.1.2.0");
			Assert.True(VersionFactory.NewInstance().IsNeedUpdate());
			QuickPassKey("Update").SetValue("curVersion","4.1.3.0");
			Assert.False(VersionFactory.NewInstance().IsNeedUpdate());
			Write(ServerRoot+"/Update/fileinfo.xml","<FileInfo><File><Name>a.dll</Name><Version>1.10.0.0</Version></File>"
				+"<File><Name>b.dll</Name><Version>1.9.0.0</Version></File></FileInfo>");
			QuickPassKey("Update").SetValue("curVersion","1.9.0.0");
			Assert.True(VersionFactory.NewInstance().IsNeedUpdate());//the highest and the comparison by number

			QuickPassKey("Common").SetValue("RenleraServer","no server");
			// Without curVersion, the installed version reads as 1.0.0.0.
			QuickPassKey("Update").DeleteValue("curVersion");
			Assert.True(VersionFactory.NewInstance().IsNeedUpdate());//no request made
		}

#pragma warning disable 618 // CheckVersionManager is obsolete
		[Fact]
		public void CheckVersionManagerAnswersFromTheFactorysChecker()
		{
			string home=Home();
			// A home with no config at all still yields a true flag and home\EUS.exe; once QD is
			// up to date, only the flag changes.
			Assert.Equal(new object[] {true,home+@"\EUS.exe"},new CheckVersionManager().IsNeedUpdating());

			OldConfig(home,"",InstallOld(home,"QD","2.0.0.0"));
			Publish("QD","2.0.0.0");
			Assert.Equal(new object[] {false,home+@"\EUS.exe"},new CheckVersionManager().IsNeedUpdating());
		}
#pragma warning restore 618
	}
}
