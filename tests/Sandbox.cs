using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Microsoft.Win32;
using Renlera.QP.Update.Stubs;
using Xunit;

// The tests set environment variables and share the registry and UpdateDefinition: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization=true)]

namespace Renlera.QP.Update.CheckVersion.Tests
{
	/// <summary>
	/// Temporary folders for QPUpdate_Home, Mono's machine registry and the stand-in server's root.
	/// </summary>
	public static class Sandbox
	{
		public static readonly string ServerRoot=NewDir();
		public static readonly string ServerURL;

		static Sandbox()
		{
			// Read once by Mono, before the first registry call: never the machine's own store.
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH",NewDir());
			TcpListener free=new TcpListener(IPAddress.Loopback,0);
			free.Start();
			int port=((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			new UpdateServer(ServerRoot,port).Start();
			ServerURL="http://127.0.0.1:"+port;
		}

		public static string NewDir()
		{
			string dir=Path.Combine(Path.GetTempPath(),Path.GetRandomFileName());
			Directory.CreateDirectory(dir);
			return dir;
		}

		public static void Write(string path,string text)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path,text);
		}

		public static string ClientInfo(string version)
		{
			return "<ClientInfo><MajorSysVersion>"+version+"</MajorSysVersion></ClientInfo>";
		}

		/// <summary>A new QPUpdate_Home.</summary>
		public static string Home()
		{
			string home=NewDir();
			Environment.SetEnvironmentVariable("QPUpdate_Home",home);
			return home;
		}

		/// <summary>Puts the server's ClientInfo.xml of a system, under its CusCode if one is given.</summary>
		public static void Publish(string name,string version,string cusCode="")
		{
			Write(Path.Combine(ServerRoot,name,cusCode,name+".ClientInfo.xml"),ClientInfo(version));
		}

		/// <summary>Installs a system (a null version installs no ClientInfo.xml); gives its MajorSys element of config.xml.</summary>
		public static string InstallOld(string home,string name,string version,string cusCode="")
		{
			if(version!=null)
				Write(Path.Combine(home,name,name+".ClientInfo.xml"),ClientInfo(version));
			return "<MajorSys Name='"+name+"' WebURL='"+ServerURL+"/EUS' CusCode='"+cusCode+"' LocalTmpPath='"+home+"' LocalUpdatePath='"+Path.Combine(home,name)+"'/>";
		}

		public static void OldConfig(string home,string lastUpdate,params string[] majorSys)
		{
			Write(Path.Combine(home,"config","config.xml"),"<UpdateConfig LastUpdateObject='"+lastUpdate+"'>"+string.Concat(majorSys)+"</UpdateConfig>");
		}

		/// <summary>Installs a system with its SystemInfos.xml; gives its System element of EUSCInfo.xml.</summary>
		public static string InstallNew(string home,string name,string version,string cusCode="")
		{
			string dir=Path.Combine(home,name);
			Write(Path.Combine(dir,name+".ClientInfo.xml"),ClientInfo(version));
			Write(Path.Combine(dir,"SystemInfos.xml"),"<SystemInfos><SystemName>"+name+"</SystemName><BaseInfo><InstallPath>"+dir+"</InstallPath></BaseInfo>"
				+"<UpdateInfo><DownloadURL>"+ServerURL+"</DownloadURL></UpdateInfo><OptionalInfo><CusCode>"+cusCode+"</CusCode></OptionalInfo></SystemInfos>");
			return "<System><name>"+name+"</name><InstallPath>"+dir+"</InstallPath></System>";
		}

		public static void NewConfig(string home,string lastUpdate,params string[] systems)
		{
			Write(Path.Combine(home,"config","EUSCInfo.xml"),"<EUSC><BaseInfo><CachePath>"+home+"</CachePath></BaseInfo>"+string.Concat(systems)
				+"<LastUpdateSystem><SystemName>"+lastUpdate+"</SystemName></LastUpdateSystem></EUSC>");
		}

		/// <summary>Software\Renlera\QuickPass\name in Mono's machine registry, under MONO_REGISTRY_PATH.</summary>
		public static RegistryKey QuickPassKey(string name)
		{
			return Registry.LocalMachine.CreateSubKey(@"Software\Renlera\QuickPass\"+name);
		}
	}
}
