/*
 * Polls hardware sensors on a background task about every two seconds and publishes each result as
 * a new Snapshot in the volatile Latest field. Run opens a LibreHardwareMonitor Computer once,
 * then each cycle walks every hardware node through ReadHardware. It fills gaps from WMI (CPU, GPU
 * and disk names), reads memory and CPU load through kernel32, and lists ready fixed volumes.
 * Storage readings are cached per device for 30 seconds between refreshes. Start launches the
 * loop, Dispose only raises Stop, and Wait joins the task. MetricCard paints one value card.
 */
using LHM = LibreHardwareMonitor.Hardware;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ValvoMex
{
    /// <summary>
    /// Value, Min and Max are null when the sensor gave nothing, a NaN or infinite number, or was
    /// filtered out in ReadHardware; Copy is a shallow member copy.
    /// </summary>
    class Reading { public string Device,Kind,Name,Type,Id; public float? Value,Min,Max;
        public Reading Copy(){ return (Reading)this.MemberwiseClone(); }
    }
    class Disk { public string Name; public string Status="Unknown"; public List<Reading> Sensors=new List<Reading>(); }
    class Volume { public string Name; public double Total,Used,Free; }
    class Snapshot {
        public DateTime Time;
        public double MemoryTotal,MemoryUsed;
        public float? CpuLoad;
        public List<Reading> Sensors=new List<Reading>();
        public List<Disk> Disks=new List<Disk>();
        public List<Volume> Volumes=new List<Volume>();
        public string Error="",Cpu="",Gpu="";
    }

    class Collector : IDisposable
    {
        LHM.Computer computer;
        /// <summary>
        /// Replaced with a fresh Snapshot each cycle, so a reader on another thread takes one
        /// reference and sees one consistent cycle.
        /// </summary>
        public volatile Snapshot Latest;
        public volatile bool Stop;
        Task task; public string InitError="";
        List<string> diskFallback=new List<string>();
        /// <summary>
        /// These three maps are keyed by hardware identifier and are used only on the worker
        /// thread; cached lists are put into later snapshots as the same instances, so storage
        /// Reading objects are shared between snapshots.
        /// </summary>
        Dictionary<string,List<Reading>> diskCache=new Dictionary<string,List<Reading>>();
        Dictionary<string,DateTime> diskTimes=new Dictionary<string,DateTime>();
        Dictionary<string,string> diskStates=new Dictionary<string,string>();
        /// <summary>
        /// Previous GetSystemTimes totals; they stay zero until the first sample, so the first
        /// snapshot has a null CpuLoad.
        /// </summary>
        long lastIdle,lastTotal;

        [DllImport("kernel32.dll")]
        static extern bool GlobalMemoryStatusEx([In,Out] MEMORY m);
        /// <summary>
        /// length must hold the struct size before the call; as a class it is passed by reference
        /// and filled in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)] class MEMORY { public uint length=(uint)Marshal.SizeOf(typeof(MEMORY)),load; public ulong total,available,totalPage,availablePage,totalVirtual,availableVirtual,extended; }
        [DllImport("kernel32.dll")] static extern bool GetSystemTimes(out long idle,out long kernel,out long user);

        public void Start()
        {
            task=Task.Run(Run);
        }

        void Run()
        {
            // Drive models are read once before the loop; a WMI failure just leaves the fallback
            // list empty.
            try { using(var s=new ManagementObjectSearcher("SELECT Model FROM Win32_DiskDrive")) foreach(ManagementObject o in s.Get()) diskFallback.Add(Convert.ToString(o["Model"])); } catch {}
            try
            {
                computer = new LHM.Computer { IsCpuEnabled = true, IsGpuEnabled = true, IsMemoryEnabled = true, IsMotherboardEnabled = true, IsStorageEnabled = true, IsNetworkEnabled = true, IsControllerEnabled = true, IsBatteryEnabled = true };
                computer.Open();
            }
            catch(Exception ex) { InitError=ex.Message; }
            try{
            while(!Stop)
            {
                var s=new Snapshot(); s.Error=InitError;
                try
                {
                    if(computer!=null)
                    foreach(var h in computer.Hardware) ReadHardware(h,s);
                }
                catch(Exception ex){ s.Error=ex.Message; }
                // Queried every cycle, but only when no Cpu hardware set a name.
                if(s.Cpu=="" ) try{using(var cs=new ManagementObjectSearcher("SELECT Name FROM Win32_Processor")) foreach(ManagementObject o in cs.Get()){s.Cpu=Convert.ToString(o["Name"]);break;}}catch{}
                if(s.Gpu=="") try{using(var gs=new ManagementObjectSearcher("SELECT Name FROM Win32_VideoController")) s.Gpu=string.Join(" / ",gs.Get().Cast<ManagementObject>().Select(o=>Convert.ToString(o["Name"])));}catch{}
                // Used only when no storage hardware produced a Disk this cycle.
                if(s.Disks.Count==0) foreach(var n in diskFallback) s.Disks.Add(new Disk{Name=n});
                var m=new MEMORY(); if(GlobalMemoryStatusEx(m)){ s.MemoryTotal=m.total/1073741824.0; s.MemoryUsed=(m.total-m.available)/1073741824.0; }
                long idle,kernel,user;
                if(GetSystemTimes(out idle,out kernel,out user))
                {
                    long t=kernel+user;
                    // Kernel time includes idle time, so busy share is 1 minus idle delta over
                    // total delta: total delta 1000 with idle delta 250 gives 75. The t>lastTotal
                    // check avoids dividing by zero and the result is clamped to 0..100.
                    if(lastTotal>0 && t>lastTotal) s.CpuLoad=(float)Math.Max(0,Math.Min(100,100*(1-(double)(idle-lastIdle)/(t-lastTotal))));
                    lastTotal=t; lastIdle=idle;
                }
                // Each drive has its own try, so one failing drive does not drop the others; sizes
                // are in GiB.
                foreach(var d in System.IO.DriveInfo.GetDrives()) try{ if(d.IsReady && d.DriveType==System.IO.DriveType.Fixed) s.Volumes.Add(new Volume{Name=d.Name+" "+d.VolumeLabel,Total=d.TotalSize/1073741824.0,Free=d.AvailableFreeSpace/1073741824.0,Used=(d.TotalSize-d.AvailableFreeSpace)/1073741824.0}); }catch{}
                s.Time=DateTime.Now; Latest=s;
                // Twenty 100 ms naps give the two-second period while noticing Stop within about
                // 100 ms.
                for(int i=0;i<20 && !Stop;i++) Thread.Sleep(100);
            }
            }
            finally { if(computer!=null) try{computer.Close();}catch{} }
        }

        void ReadHardware(LHM.IHardware h, Snapshot s)
        {
            string id=h.Identifier.ToString();
            // A storage device read under 30 seconds ago is not updated; its cached list and
            // status are reused, and its sub-hardware is skipped by the return.
            if(h.HardwareType.ToString()=="Storage" && diskTimes.ContainsKey(id) && (DateTime.UtcNow-diskTimes[id]).TotalSeconds<30)
            {
                var cache=diskCache[id]; s.Sensors.AddRange(cache); s.Disks.Add(new Disk{Name=h.Name,Sensors=cache,Status=diskStates[id]}); return;
            }
            // A failed update overwrites the snapshot error and skips this node and its
            // sub-hardware.
            try { h.Update(); } catch(Exception ex) { s.Error=h.Name+": "+ex.Message; return; }
            string kind=h.HardwareType.ToString();
            if(kind=="Cpu") s.Cpu=h.Name;
            if(kind.StartsWith("Gpu")) s.Gpu += (s.Gpu==""?"":" / ")+h.Name;
            var list=new List<Reading>();
            string st="Unknown";
            var d=h as LHM.Storage.StorageDevice;
            bool smart=true;
            // Non-storage hardware keeps smart true, so the storage filter below never applies to
            // it.
            if(d!=null) { st=d.Storage.Smart.DiskStatus.ToString(); smart=d.Storage.Smart.SmartAttributes.Count>0; }
            foreach(var sensor in h.Sensors)
            {
                var r=new Reading{Device=h.Name,Kind=kind,Name=sensor.Name,Type=sensor.SensorType.ToString(),Id=sensor.Identifier.ToString(),Value=Valid(sensor.Value),Min=Valid(sensor.Min),Max=Valid(sensor.Max)};
                // Readings are blanked rather than removed, so the sensor still appears with null
                // values: non-positive temperatures always, and CPU temperature, power, clock,
                // voltage and current while the PawnIo check reports it is not installed.
                bool filter=(r.Type=="Temperature" && r.Value.HasValue && r.Value.Value<=0) ||
                    (kind=="Cpu" && !LibreHardwareMonitor.PawnIo.PawnIo.IsInstalled && (r.Type=="Temperature" || r.Type=="Power" || r.Type=="Clock" || r.Type=="Voltage" || r.Type=="Current"));
                if(kind=="Storage" && !smart)
                {
                    if(r.Type=="Temperature" || r.Type=="Level" || r.Type=="Factor" || r.Name=="Data Written" || r.Name=="Data Read") filter=true;
                }
                if(filter) r.Value=r.Min=r.Max=null;
                list.Add(r);
            }
            s.Sensors.AddRange(list);
            // The cache and its timestamp change only on a real read, which restarts the 30-second
            // window.
            if(kind=="Storage") { s.Disks.Add(new Disk{Name=h.Name,Sensors=list,Status=st}); diskCache[id]=list; diskTimes[id]=DateTime.UtcNow; diskStates[id]=st; }
            foreach(var sub in h.SubHardware) ReadHardware(sub,s);
        }

        static float? Valid(float? n)
        {
            if(!n.HasValue || float.IsNaN(n.Value) || float.IsInfinity(n.Value)) return null;
            return n;
        }

        /// <summary>
        /// Does not wait for the loop; call Wait afterwards to let it finish and close the
        /// computer.
        /// </summary>
        public void Dispose(){ Stop=true; }

        /// <summary>
        /// Returns true at once when Start was never called.
        /// </summary>
        public bool Wait(int milliseconds){ return task==null || task.Wait(milliseconds); }
    }

    class MetricCard : Control
    {
        public float? Percent;
        public string Heading="",Device="",Main="—",Details="",Footer="";
        public Color Accent=Color.FromArgb(34,180,255);
        public MetricCard()
        {
            DoubleBuffered=true;
            BackColor=Color.FromArgb(16,27,43);
            Margin=new Padding(5);
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            var g=e.Graphics; g.SmoothingMode=System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            using(var back=new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle,Color.FromArgb(20,36,56),BackColor,90f)) g.FillRectangle(back,ClientRectangle);
            using(var p=new Pen(Color.FromArgb(42,66,88))) g.DrawRectangle(p,0,0,Width-1,Height-1);
            using(var a=new SolidBrush(Accent)) g.FillRectangle(a,0,0,4,Height);
            // Layout is written in 96-DPI units: w turns the pixel width back into those units and
            // Rect scales them out again, e.g. at 144 DPI scale is 1.5, Width 300 gives w 200 and
            // the heading box 165 units, 247 pixels wide.
            float scale=g.DpiX/96f; int w=(int)(Width/scale);
            DrawText(g,Heading,new Font("Segoe UI",12,FontStyle.Bold),Color.FromArgb(142,220,255),Rect(18,12,w-35,28,scale));
            DrawText(g,Device,new Font("Segoe UI",11,FontStyle.Bold),Color.White,Rect(18,43,w-35,29,scale));
            DrawText(g,Main,new Font("Segoe UI",35,FontStyle.Bold),Color.White,Rect(16,73,w-30,66,scale));
            DrawText(g,Details,new Font("Segoe UI",13,FontStyle.Bold),Color.White,Rect(18,145,w-35,32,scale));
            DrawText(g,Footer,new Font("Segoe UI",11),Color.FromArgb(213,228,242),Rect(18,177,w-35,25,scale));
            using(var track=new SolidBrush(Color.FromArgb(35,52,68))) g.FillRectangle(track,18,Height-16,Width-36,4);
            // Percent is clamped to 0..100; with Width 236 and Percent 50 the bar is 100 pixels of
            // the 200-pixel track.
            if(Percent.HasValue) using(var fill=new SolidBrush(Accent)) g.FillRectangle(fill,18,Height-16,(Width-36)*Math.Max(0,Math.Min(100,Percent.Value))/100f,4);
        }
        static Rectangle Rect(int x,int y,int w,int h,float s){ return new Rectangle((int)(x*s),(int)(y*s),(int)(w*s),(int)(h*s)); }
        /// <summary>
        /// Disposes the font it is given, so each caller passes a newly created Font.
        /// </summary>
        static void DrawText(Graphics g,string s,Font f,Color c,Rectangle r){ using(f) TextRenderer.DrawText(g,s,f,r,c,TextFormatFlags.EndEllipsis|TextFormatFlags.SingleLine|TextFormatFlags.NoPadding); }
    }
}
