// Stand-in for LibreHardwareMonitorLib, written from what src/ calls: it reads Linux's /proc and /sys at
// each Update. It finds the CPU, the memory and each real disk; GPUs, motherboard, network, controllers
// and batteries are never found here, and PawnIO, a Windows kernel driver, is never installed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace LibreHardwareMonitor.Hardware
{
    public enum HardwareType { Cpu, Memory, Storage }
    public enum SensorType { Load, Data, Throughput }
    public interface ISensor { string Name{get;} SensorType SensorType{get;} string Identifier{get;} float? Value{get;} float? Min{get;} float? Max{get;} }
    public interface IHardware { string Identifier{get;} HardwareType HardwareType{get;} string Name{get;} void Update(); ISensor[] Sensors{get;} IHardware[] SubHardware{get;} }

    class Sensor : ISensor
    {
        public string Name{get;set;} public SensorType SensorType{get;set;} public string Identifier{get;set;}
        public float? Value{get;private set;} public float? Min{get;private set;} public float? Max{get;private set;}
        // Min and Max span every value seen since Open; a missing value leaves them as they were.
        public void Set(float? v){ Value=v; if(!v.HasValue) return; Min=Math.Min(Min??v.Value,v.Value); Max=Math.Max(Max??v.Value,v.Value); }
    }

    public abstract class Hardware : IHardware
    {
        public string Identifier{get;protected set;} public HardwareType HardwareType{get;protected set;} public string Name{get;protected set;}
        public ISensor[] Sensors=>sensors.ToArray(); public IHardware[] SubHardware=>new IHardware[0];
        internal List<Sensor> sensors=new List<Sensor>();
        internal Sensor Add(string name,SensorType type){ var s=new Sensor{Name=name,SensorType=type,Identifier=Identifier+"/"+type.ToString().ToLowerInvariant()+"/"+sensors.Count}; sensors.Add(s); return s; }
        public abstract void Update();
    }

    class Cpu : Hardware
    {
        long[] lastIdle,lastTotal;
        public Cpu()
        {
            Identifier="/cpu/0"; HardwareType=HardwareType.Cpu;
            Name=File.ReadLines("/proc/cpuinfo").Where(l=>l.StartsWith("model name")).Select(l=>l.Substring(l.IndexOf(':')+1).Trim()).FirstOrDefault()??"CPU";
            var n=Stat().Count; Add("CPU Total",SensorType.Load); for(int i=1;i<n;i++) Add("CPU Core #"+i,SensorType.Load);
            lastIdle=new long[n]; lastTotal=new long[n];
        }
        // The "cpu" line and then one "cpuN" line a core: idle (with iowait) and total jiffies; the
        // total leaves out the guest fields after steal, which user and nice already hold.
        static List<long[]> Stat(){ return File.ReadLines("/proc/stat").Where(l=>l.StartsWith("cpu")).Select(l=>{ var v=l.Split(new[]{' '},StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(long.Parse).ToArray(); return new[]{v[3]+v[4],v.Take(8).Sum()}; }).ToList(); }
        public override void Update()
        {
            var now=Stat();
            for(int i=0;i<sensors.Count && i<now.Count;i++)
            {
                long idle=now[i][0]-lastIdle[i],total=now[i][1]-lastTotal[i];
                // The first update only records a baseline.
                sensors[i].Set(lastTotal[i]>0 && total>0 ? 100f*(1-(float)idle/total) : (float?)null);
                lastIdle[i]=now[i][0]; lastTotal[i]=now[i][1];
            }
        }
    }

    class Memory : Hardware
    {
        Sensor load,used,available;
        public Memory(){ Identifier="/ram"; HardwareType=HardwareType.Memory; Name="Memory"; load=Add("Memory",SensorType.Load); used=Add("Memory Used",SensorType.Data); available=Add("Memory Available",SensorType.Data); }
        public override void Update()
        {
            var kb=File.ReadLines("/proc/meminfo").Select(l=>l.Split(new[]{' ',':'},StringSplitOptions.RemoveEmptyEntries)).Where(p=>p.Length>1).ToDictionary(p=>p[0],p=>double.Parse(p[1]));
            double total=kb["MemTotal"],free=kb["MemAvailable"];
            load.Set((float)(100*(total-free)/total)); used.Set((float)((total-free)/1048576)); available.Set((float)(free/1048576));
        }
    }

    public class Computer
    {
        public bool IsCpuEnabled{get;set;} public bool IsGpuEnabled{get;set;} public bool IsMemoryEnabled{get;set;} public bool IsMotherboardEnabled{get;set;}
        public bool IsStorageEnabled{get;set;} public bool IsNetworkEnabled{get;set;} public bool IsControllerEnabled{get;set;} public bool IsBatteryEnabled{get;set;}
        public IList<IHardware> Hardware{get;} = new List<IHardware>();
        public void Open()
        {
            if(IsCpuEnabled) Hardware.Add(new Cpu());
            if(IsMemoryEnabled) Hardware.Add(new Memory());
            // Virtual disks (loop, zram, ram, dm) sit under /sys/devices/virtual and have no device link.
            if(IsStorageEnabled) foreach(var d in Directory.GetDirectories("/sys/block").Where(d=>Directory.Exists(Path.Combine(d,"device"))).OrderBy(d=>d)) Hardware.Add(new Storage.StorageDevice(Path.GetFileName(d)));
        }
        public void Close(){ Hardware.Clear(); }
    }
}

namespace LibreHardwareMonitor.Hardware.Storage
{
    public enum DiskStatus { Unknown }
    // SMART is not read here: no attributes, status Unknown.
    public class Smart { public DiskStatus DiskStatus=>DiskStatus.Unknown; public List<object> SmartAttributes{get;} = new List<object>(); }
    public class StorageInfo { public Smart Smart{get;} = new Smart(); }

    public class StorageDevice : Hardware
    {
        public StorageInfo Storage{get;} = new StorageInfo();
        string device; Sensor read,write; long lastRead=-1,lastWrite; Stopwatch clock=new Stopwatch();
        internal StorageDevice(string name)
        {
            device=name; Identifier="/storage/"+name; HardwareType=HardwareType.Storage;
            var model=Path.Combine("/sys/block",name,"device","model"); var m=File.Exists(model)?File.ReadAllText(model).Trim():""; Name=m!=""?m:name;
            read=Add("Read Rate",SensorType.Throughput); write=Add("Write Rate",SensorType.Throughput);
        }
        public override void Update()
        {
            // Fields 3 and 7 of the stat file count 512-byte sectors read and written.
            var v=File.ReadAllText(Path.Combine("/sys/block",device,"stat")).Split(new[]{' ','\n'},StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray();
            long r=v[2]*512,w=v[6]*512; double t=clock.Elapsed.TotalSeconds; bool rate=lastRead>=0 && t>0;
            read.Set(rate ? (float)((r-lastRead)/t) : (float?)null); write.Set(rate ? (float)((w-lastWrite)/t) : (float?)null);
            lastRead=r; lastWrite=w; clock.Restart();
        }
    }
}

namespace LibreHardwareMonitor.PawnIo
{
    public static class PawnIo { public static bool IsInstalled=>false; }
}
