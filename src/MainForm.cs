/*
 * Builds the main monitoring window and refreshes it from hardware snapshots produced by
 * `Collector`. The constructor lays out the controls and hooks the events, then calls `Translate`
 * once. `Collector` starts when the form is first shown, and a one-second UI timer then copies
 * `collector.Latest` into `current` and calls `Render`. `Render` fills the three summary cards,
 * the drive and volume grids and, through `RenderSensors`, the filtered sensor grid. `Fill`
 * updates each grid while keeping its scroll position and selection. `Export` and `Report` write
 * the current snapshot as CSV, and `Smoke` runs the same paths as an automated self-test.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace ValvoMex {
internal class MainForm : Form {
/// <summary>
/// `english` picks the language for every text and number format, and `current` is replaced on each
/// timer tick. Because the timer is a Windows Forms timer, its Tick runs on the UI thread, so
/// `Render` can touch controls directly.
/// </summary>
bool english; Collector collector=new Collector(); Snapshot current; System.Windows.Forms.Timer timer=new System.Windows.Forms.Timer();
Color bg=Color.FromArgb(8,15,26),panel=Color.FromArgb(16,27,43),muted=Color.FromArgb(213,228,242);
Label title=new Label(),subtitle=new Label(),diskTitle=new Label(),volumeTitle=new Label(),sensorTitle=new Label(),note=new Label(),status=new Label();
ComboBox language=new ComboBox(),filter=new ComboBox(); TextBox search=new TextBox();
Button export=new Button(),help=new Button(); MetricCard cpu=new MetricCard(),gpu=new MetricCard(),ram=new MetricCard();
DataGridView disks,volumes,sensors;
/// <summary>
/// Per-user file that stores the language choice as "en" or "tr"; the language handler writes it
/// and the constructor reads it.
/// </summary>
string settings=Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),"CyleTia","language.txt");
/// <summary>
/// Builds the whole layout before calling `Translate`, because `Translate` writes grid headers and
/// filter items that must already exist.
/// </summary>
public MainForm(){Text="Nordadex Sistem Monitörü"; Size=new Size(1540,1000); MinimumSize=new Size(1140,840); StartPosition=FormStartPosition.CenterScreen; BackColor=bg; ForeColor=Color.White; Font=new Font("Segoe UI",11.5f);
AutoScaleMode=AutoScaleMode.Dpi; AutoScaleDimensions=new SizeF(96,96);
// Prevent ampersands from displaying as keyboard-shortcut underscores.
foreach(Label d in new[]{title,subtitle,diskTitle,volumeTitle,sensorTitle,note,status})d.UseMnemonic=false;
// The icon is cloned so the form keeps a usable icon after the stream-backed one is disposed. Any
// failure, such as a missing asset, leaves the default icon.
try{using(Stream f=Assets.Open("Nordadex.ico")){using(Icon g=new Icon(f))Icon=(Icon)g.Clone();}}catch{}
// A missing or unreadable settings file leaves Turkish as the default. Only the exact trimmed text
// "en" selects English.
try{english=File.ReadAllText(settings).Trim()=="en";}catch{}
// Seven rows, top to bottom: header, metric cards, storage grids, sensor toolbar, sensor grid (the
// only row that stretches), note and status line.
var outer=new TableLayoutPanel{Dock=DockStyle.Fill,ColumnCount=1,RowCount=7,Padding=new Padding(18,10,18,10),BackColor=bg};
outer.RowStyles.Add(new RowStyle(SizeType.Absolute,102));outer.RowStyles.Add(new RowStyle(SizeType.Absolute,228));outer.RowStyles.Add(new RowStyle(SizeType.Absolute,176));outer.RowStyles.Add(new RowStyle(SizeType.Absolute,48));outer.RowStyles.Add(new RowStyle(SizeType.Percent,100));outer.RowStyles.Add(new RowStyle(SizeType.Absolute,56));outer.RowStyles.Add(new RowStyle(SizeType.Absolute,28));Controls.Add(outer);
// Header uses a fixed three-column layout: logo, titles and actions.
var head=new TableLayoutPanel{Dock=DockStyle.Fill,ColumnCount=3};head.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute,165));head.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,100));head.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute,320));outer.Controls.Add(head,0,0);
var logo=new PictureBox{Dock=DockStyle.Fill,SizeMode=PictureBoxSizeMode.Zoom,Margin=new Padding(0,0,18,8)};
// The image is copied into a new Bitmap because GDI+ images need their source stream to stay open.
// The copy lets the stream and the temporary image be disposed.
try{using(Stream s=Assets.Open("logo.jpg"))using(Image img=Image.FromStream(s))logo.Image=new Bitmap(img);}catch{}
head.Controls.Add(logo,0,0);var titles=new Panel{Dock=DockStyle.Fill};
title.SetBounds(0,15,650,43);title.Font=new Font("Segoe UI",25f,FontStyle.Bold);title.Anchor=AnchorStyles.Top|AnchorStyles.Left|AnchorStyles.Right;
subtitle.SetBounds(3,65,650,29);subtitle.Font=new Font("Segoe UI",11f,FontStyle.Bold);subtitle.ForeColor=muted;
titles.Controls.AddRange(new Control[]{title,subtitle});head.Controls.Add(titles,1,0);
var actions=new FlowLayoutPanel{Dock=DockStyle.Fill,FlowDirection=FlowDirection.RightToLeft,Padding=new Padding(0,12,0,0)};
// The initial selection is set before the SelectedIndexChanged handler is attached further down,
// so startup does not rewrite the settings file or render.
language.DropDownStyle=ComboBoxStyle.DropDownList;language.ForeColor=Color.Black;language.BackColor=Color.White;language.Width=150;language.Items.AddRange(new object[]{"Türkçe","English"});language.SelectedIndex=english?1:0;
StyleButton(help);StyleButton(export);help.Width=150;export.Width=150;actions.Controls.AddRange(new Control[]{language,export,help});head.Controls.Add(actions,2,0);
var cards=new TableLayoutPanel{Dock=DockStyle.Fill,ColumnCount=3};for(int i=0;i<3;i++)cards.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,33.333f));
foreach(var c in new[]{cpu,gpu,ram}){c.Dock=DockStyle.Fill;cards.Controls.Add(c);}outer.Controls.Add(cards,0,1);
var storage=new TableLayoutPanel{Dock=DockStyle.Fill,ColumnCount=2,RowCount=2};
// Drives take the wider column, volumes the narrower one.
storage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,72));storage.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,28));storage.RowStyles.Add(new RowStyle(SizeType.Absolute,40));storage.RowStyles.Add(new RowStyle(SizeType.Percent,100));
foreach(var l in new[]{diskTitle,volumeTitle}){l.Dock=DockStyle.Fill;l.Font=new Font(Font,FontStyle.Bold);l.Padding=new Padding(5,8,0,0);}
storage.Controls.Add(diskTitle,0,0);storage.Controls.Add(volumeTitle,1,0);
// Column names are only internal keys; `Translate` overwrites the visible header text. The widths
// are relative fill weights.
disks=Grid(new[]{"Disk","PoweredTime","Status","Health","Wear","Temp","Writes","Reads"},new float[]{24,19,10,11,9,9,13,13});
volumes=Grid(new[]{"Volume","Used","Free","Total"},new float[]{26,24,24,26});storage.Controls.Add(disks,0,1);storage.Controls.Add(volumes,1,1);outer.Controls.Add(storage,0,2);
var senHead=new TableLayoutPanel{Dock=DockStyle.Fill,ColumnCount=3};senHead.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,100));senHead.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute,210));senHead.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute,270));
sensorTitle.Dock=DockStyle.Fill;sensorTitle.Padding=new Padding(5,10,0,0);sensorTitle.Font=new Font(Font,FontStyle.Bold);senHead.Controls.Add(sensorTitle,0,0);
filter.DropDownStyle=ComboBoxStyle.DropDownList;filter.Dock=DockStyle.Fill;filter.Margin=new Padding(4,10,8,4);search.Dock=DockStyle.Fill;search.Margin=new Padding(4,10,4,4);
senHead.Controls.Add(filter,1,0);senHead.Controls.Add(search,2,0);outer.Controls.Add(senHead,0,3);
sensors=Grid(new[]{"Device","Sensor","Type","Now","Min","Max"},new float[]{28,28,12,12,10,10});outer.Controls.Add(sensors,0,4);
// Column 3 holds the current value, so it is emphasised above the minimum and maximum columns.
sensors.Columns[3].DefaultCellStyle.Font=new Font("Segoe UI",12.5f,FontStyle.Bold);
sensors.Columns[3].DefaultCellStyle.ForeColor=Color.FromArgb(153,232,255);
disks.Columns[0].MinimumWidth=165;
// Powered-on time (column 1) gets 165 px, the written and read totals (columns 6 and 7) get 120 px
// and every other drive column gets 85 px.
for(int c=1;c<disks.Columns.Count;c++)disks.Columns[c].MinimumWidth=c==1?165:(c==6||c==7?120:85);
for(int c=1;c<volumes.Columns.Count;c++)volumes.Columns[c].MinimumWidth=94;
note.Dock=DockStyle.Fill;note.ForeColor=muted;note.Padding=new Padding(4,6,4,0);outer.Controls.Add(note,0,5);
status.Dock=DockStyle.Fill;status.ForeColor=Color.FromArgb(98,203,255);status.Padding=new Padding(4,2,0,0);outer.Controls.Add(status,0,6);
// Saves the new choice, creating the folder if needed and ignoring write failures. It then
// retranslates and re-renders, because number formatting also depends on the language.
language.SelectedIndexChanged+=delegate{english=language.SelectedIndex==1;try{Directory.CreateDirectory(Path.GetDirectoryName(settings));File.WriteAllText(settings,english?"en":"tr");}catch{}Translate();Render();};
filter.ForeColor=Color.Black;filter.BackColor=Color.White;search.ForeColor=Color.Black;search.BackColor=Color.White;
// Owner drawing lets the drop-down items use explicit colours and a taller item height instead of
// the system defaults.
foreach(ComboBox cb in new[]{language,filter}){cb.DrawMode=DrawMode.OwnerDrawFixed;cb.ItemHeight=28;cb.DrawItem+=delegate(object sender,DrawItemEventArgs e){
// A negative index occurs when the closed, empty box is drawn, so there is no item text to paint.
if(e.Index<0)return;var b=(ComboBox)sender;bool selected=(e.State&DrawItemState.Selected)!=0;using(SolidBrush back=new SolidBrush(selected?Color.FromArgb(24,86,131):Color.White))e.Graphics.FillRectangle(back,e.Bounds);
TextRenderer.DrawText(e.Graphics,b.Items[e.Index].ToString(),b.Font,e.Bounds,selected?Color.White:Color.Black,TextFormatFlags.VerticalCenter);e.DrawFocusRectangle();};
}
var tip=new ToolTip();tip.SetToolTip(search,"Sensör ara / Search sensors");tip.SetToolTip(language,"Dil / Language");
// Filtering and searching only rebuild the sensor grid; the cards and storage grids wait for the
// next tick.
filter.SelectedIndexChanged+=delegate{RenderSensors();};search.TextChanged+=delegate{RenderSensors();};export.Click+=delegate{Export();};help.Click+=delegate{Help();};
// The timer is stopped before the collector is disposed so that no later tick reads from a
// disposed collector.
FormClosing+=delegate{timer.Stop();collector.Dispose();};
// Runs after the filter handler is attached. Setting the filter index triggers `RenderSensors`,
// which returns at once while `current` is still null.
Translate();
// The collector starts only once the window is visible, so the form appears before sensor start-up
// work begins.
Shown+=delegate{collector.Start();timer.Interval=1000;timer.Tick+=delegate{current=collector.Latest;Render();};timer.Start();};
}
string T(string tr,string en){return english?en:tr;}
void StyleButton(Button b){b.BackColor=Color.FromArgb(24,75,115);b.ForeColor=Color.White;b.FlatStyle=FlatStyle.Flat;b.FlatAppearance.BorderColor=Color.FromArgb(96,181,238);b.Font=new Font("Segoe UI",11f,FontStyle.Bold);b.Height=37;b.Margin=new Padding(3);}
/// <summary>
/// Creates a read-only, single-row-select grid whose columns cannot be sorted. `widths` must have
/// at least as many entries as `names`.
/// </summary>
DataGridView Grid(string[] names,float[] widths){
var d=new DataGridView{Dock=DockStyle.Fill,BackgroundColor=panel,BorderStyle=BorderStyle.None,ReadOnly=true,AllowUserToAddRows=false,AllowUserToDeleteRows=false,AllowUserToResizeRows=false,RowHeadersVisible=false,AutoSizeColumnsMode=DataGridViewAutoSizeColumnsMode.Fill,SelectionMode=DataGridViewSelectionMode.FullRowSelect,MultiSelect=false,EnableHeadersVisualStyles=false,Margin=new Padding(5),CellBorderStyle=DataGridViewCellBorderStyle.SingleHorizontal,GridColor=Color.FromArgb(51,71,91),ColumnHeadersHeight=50,ColumnHeadersHeightSizeMode=DataGridViewColumnHeadersHeightSizeMode.DisableResizing};
d.DefaultCellStyle.BackColor=panel;d.DefaultCellStyle.ForeColor=Color.White;d.DefaultCellStyle.Font=new Font("Segoe UI",11.5f);d.DefaultCellStyle.SelectionBackColor=Color.FromArgb(30,85,128);d.DefaultCellStyle.SelectionForeColor=Color.White;d.DefaultCellStyle.Padding=new Padding(5,0,0,0);
d.AlternatingRowsDefaultCellStyle.BackColor=Color.FromArgb(23,39,58);d.ColumnHeadersDefaultCellStyle.BackColor=Color.FromArgb(24,52,78);d.ColumnHeadersDefaultCellStyle.ForeColor=Color.FromArgb(169,229,255);d.ColumnHeadersDefaultCellStyle.Font=new Font("Segoe UI",11.5f,FontStyle.Bold);d.RowTemplate.Height=39;
for(int i=0;i<names.Length;i++){
int j=d.Columns.Add(names[i],names[i]);d.Columns[j].FillWeight=widths[i];
d.Columns[j].MinimumWidth=45;d.Columns[j].SortMode=DataGridViewColumnSortMode.NotSortable;}
return d;}
void Translate(){
Text=T("Nordadex Sistem Monitörü","Nordadex System Monitor");title.Text=Text;subtitle.Text=T("CANLI DONANIM TAKİBİ  •  NORDADEX ELEKTRONİK","LIVE HARDWARE MONITORING  •  NORDADEX ELEKTRONİK");
export.Text=T("Rapor kaydet","Save report");help.Text=T("Bilgi / Kurulum","Info / Setup");
diskTitle.Text=T("DİSK SAĞLIĞI VE KULLANIMI  ·  30 sn","DRIVE HEALTH & USAGE  ·  30 sec");volumeTitle.Text=T("DEPOLAMA ALANI","STORAGE SPACE");sensorTitle.Text=T("TÜM SENSÖRLER","ALL SENSORS");
cpu.Heading=T("İŞLEMCİ","PROCESSOR");gpu.Heading=T("EKRAN KARTI","GRAPHICS");ram.Heading=T("BELLEK","MEMORY");
Headers(disks,english?new[]{"Drive","Powered-on time","SMART","Life left","Wear","Temp.","Written","Read"}:new[]{"Disk","Çalışma süresi","SMART","Kalan ömür","Aşınma","Sıcaklık","Yazılan","Okunan"});
Headers(volumes,english?new[]{"Volume","Used GiB","Free GiB","Total GiB"}:new[]{"Bölüm","Dolu GiB","Boş GiB","Toplam GiB"});
Headers(sensors,english?new[]{"Device","Sensor","Type","Current","Minimum","Maximum"}:new[]{"Donanım","Sensör","Tür","Anlık","En düşük","En yüksek"});
// This tooltip gives unit clarity for the power-on time column.
disks.Columns[1].ToolTipText=T("SSD / diskin toplam açık kalma süresi: 24 çalışma saati = 1 gün. Satın alma tarihinden geçen takvim süresi değildir. Toplam saat değeri sensör tablosunda da bulunur.","Total drive power-on time: 24 powered-on hours = 1 day. This is not calendar age since purchase. Total hours are also listed in the sensor table.");
// Clearing the items resets the selection, so the index is saved first. On the very first call the
// saved index is -1, and `Math.Max` turns it into "all sensors".
int keep=filter.SelectedIndex;filter.Items.Clear();filter.Items.AddRange(english?new object[]{"All sensors","Temperature","Load","Fan","Storage","Power / Voltage"}:new object[]{"Tüm sensörler","Sıcaklık","Kullanım","Fan","Depolama","Güç / Voltaj"});
filter.SelectedIndex=Math.Max(0,keep);
note.Text=T("— = Veri alınamadı / desteklenmiyor. Kalan ömür, üreticinin bildirdiği sağlık tahminidir; kalan gün sayısı değildir.\nCPU sıcaklığı için Bilgi / Kurulum bölümündeki PawnIO sürücüsü gerekebilir.","— = Unavailable / unsupported. Life left is a manufacturer health estimate, not a prediction of days remaining.\nCPU temperature may require the PawnIO driver described under Info / Setup.");}
/// <summary>
/// Only replaces header text. `h` must not have more entries than the grid has columns.
/// </summary>
void Headers(DataGridView d,string[] h){for(int i=0;i<h.Length;i++)d.Columns[i].HeaderText=h[i];}
/// <summary>
/// Tries `names` in priority order and returns the first reading whose type matches, whose name
/// matches ignoring case and which has a value. Example: for "GPU Core","D3D 3D" the GPU Core load
/// wins if present, otherwise D3D 3D is used. Returns null when nothing matches.
/// </summary>
public static float? Find(System.Collections.Generic.IEnumerable<Reading> readings,string type,params string[] names){foreach(var name in names){var r=readings.FirstOrDefault(x=>x.Type==type&&x.Name.Equals(name,StringComparison.OrdinalIgnoreCase)&&x.Value.HasValue);if(r!=null)return r.Value;}return null;}
public static float? Temperature(System.Collections.Generic.IEnumerable<Reading> readings,string kind){
// Removes temperature entries whose names contain distance, critical, tjmax or warning (any case),
// so limits and margins are not treated as live temperatures.
var source=readings.Where(r=>r.Kind==kind&&r.Type=="Temperature"&&r.Value.HasValue&&!r.Name.ToLowerInvariant().Contains("distance")&&!r.Name.ToLowerInvariant().Contains("critical")&&!r.Name.ToLowerInvariant().Contains("tjmax")&&!r.Name.ToLowerInvariant().Contains("warning"));
// Prefer a named package/die temperature; otherwise use the visible thermal maximum.
var named=Find(source,"Temperature","CPU Package","Core (Tctl/Tdie)","Core (Tdie)","GPU Core","Composite Temperature","Temperature");
// With no named match, the highest remaining value is used. `DefaultIfEmpty(null)` makes an empty
// set give null instead of throwing.
return named ?? source.Select(r=>r.Value).DefaultIfEmpty(null).Max();}
/// <summary>
/// Always one decimal place. Turkish uses a decimal comma, so 12.34 becomes "12,3" in Turkish and
/// "12.3" in English.
/// </summary>
string N(double n){return n.ToString("0.0",english?CultureInfo.InvariantCulture:CultureInfo.GetCultureInfo("tr-TR"));}
/// <summary>
/// A missing value becomes a dash and gets no suffix.
/// </summary>
string F(float? v,string suffix){return v.HasValue?N(v.Value)+suffix:"—";}
// SMART reports total powered-on hours; they are shown as days and hours.
string PoweredTime(float? hours){if(!hours.HasValue||hours.Value<0||float.IsNaN(hours.Value)||float.IsInfinity(hours.Value))return "—";
// Partial hours are dropped before splitting. For example, 49.7 floors to 49, which is 49/24 = 2
// days and 49%24 = 1 hour: "2 gün 1 saat" or "2 days 1 hrs".
long total=(long)Math.Floor(hours.Value);long days=total/24;return days+T(" gün "," days ")+(total%24)+T(" saat"," hrs");}
/// <summary>
/// Picks a unit suffix from the reading type; unknown types are shown without a unit.
/// </summary>
string Value(Reading r,float? value){if(!value.HasValue)return "—";string u="";switch(r.Type){
// Throughput is treated as bytes per second and converted to MiB/s. For example, 2097152 / 1048576
// gives "2.0 MiB/s".
case "Temperature":u=" °C";break;case "Load":case "Level":case "Control":case "Humidity":u=" %";break;case "Clock":u=" MHz";break;case "Fan":u=" RPM";break;case "Voltage":u=" V";break;case "Power":u=" W";break;case "Current":u=" A";break;case "Data":u=" GiB";break;case "SmallData":u=" MiB";break;case "Throughput":return N(value.Value/1048576.0)+" MiB/s";case "Frequency":u=" Hz";break;}
return N(value.Value)+u;}
void Render(){
// Until the collector publishes its first snapshot, only the status line is updated.
if(current==null){status.Text=T("Sensörler başlatılıyor… İlk okuma biraz sürebilir.","Initializing sensors… First reading may take a moment.");return;}
// A snapshot older than 10 seconds by the local clock is flagged as stale in the status line.
bool stale=(DateTime.Now-current.Time).TotalSeconds>10;
var cpuReadings=current.Sensors.Where(r=>r.Kind=="Cpu").ToList();
var gpuReadings=current.Sensors.Where(r=>r.Kind.StartsWith("Gpu")).ToList();
var cpuTemp=Temperature(cpuReadings,"Cpu");
// The GPU card shows the hottest GPU temperature, leaving out names containing "Limit". This match
// is case-sensitive, unlike the CPU filter.
var gpuTemp=gpuReadings.Where(r=>r.Type=="Temperature"&&!r.Name.Contains("Limit")).Select(r=>r.Value).DefaultIfEmpty(null).Max();
// Falls back to the snapshot's own `CpuLoad` when no "CPU Total" load sensor has a value.
var cpuLoad=Find(cpuReadings,"Load","CPU Total")??current.CpuLoad;
var gpuLoad=Find(gpuReadings,"Load","GPU Core","D3D 3D");
// Package power is shown only when a CPU temperature exists; otherwise the footer points the user
// to Info / Setup.
cpu.Device=current.Cpu;cpu.Main=F(cpuTemp," °C");cpu.Details=T("Kullanım: ","Load: ")+F(cpuLoad," %");cpu.Footer=cpuTemp.HasValue?T("Paket gücü: ","Package power: ")+F(Find(cpuReadings,"Power","CPU Package","Package")," W"):T("Sıcaklık yok · Bilgi / Kurulum'a bakın","No temperature · See Info / Setup");cpu.Percent=cpuLoad;
gpu.Device=current.Gpu;gpu.Main=F(gpuTemp," °C");gpu.Details=T("Kullanım: ","Load: ")+F(gpuLoad," %");gpu.Footer=T("En yüksek GPU sıcaklığı • ayrıntılar aşağıda","Highest GPU temperature • details below");gpu.Percent=gpuLoad;
// A zero or negative memory total gives 0 % rather than dividing by zero.
ram.Device=T("Fiziksel bellek","Physical memory");double rp=current.MemoryTotal>0?current.MemoryUsed/current.MemoryTotal*100:0;ram.Main=N(rp)+" %";ram.Details=N(current.MemoryUsed)+" / "+N(current.MemoryTotal)+" GiB";ram.Footer=T("Boş: ","Available: ")+N(current.MemoryTotal-current.MemoryUsed)+" GiB";ram.Percent=(float)rp;
// Forces the cards to repaint with the values just assigned.
foreach(var c in new[]{cpu,gpu,ram})c.Invalidate();
var rows=new System.Collections.Generic.List<object[]>();
// Life values outside 0–100 are discarded and shown as a dash.
foreach(var d in current.Disks){var life=Find(d.Sensors,"Level","Life","Remaining Life");if(life.HasValue&&(life.Value<0||life.Value>100))life=null;
var temp=Find(d.Sensors,"Temperature","Composite Temperature","Temperature");
// Any status other than Good, Caution or Bad shows as a dash.
var state=d.Status=="Good"?T("İyi","Good"):d.Status=="Caution"?T("Dikkat","Caution"):d.Status=="Bad"?T("Kötü","Bad"):"—";
// Wear is derived as 100 minus life left, so life 93 % gives wear 7 %. The row order must match
// the eight drive columns.
rows.Add(new object[]{d.Name,PoweredTime(Find(d.Sensors,"Factor","Power On Hours")),state,F(life," %"),F(life.HasValue?(float?)(100-life.Value):null," %"),F(temp," °C"),F(Find(d.Sensors,"Data","Data Written")," GiB"),F(Find(d.Sensors,"Data","Data Read")," GiB")});}
Fill(disks,rows);Fill(volumes,current.Volumes.Select(v=>new object[]{v.Name,N(v.Used),N(v.Free),N(v.Total)}).ToList());
RenderSensors();
// Orange signals a stale snapshot; the normal status colour is restored as soon as data is fresh
// again.
status.ForeColor=stale?Color.Orange:Color.FromArgb(98,203,255);
status.Text=(stale?T("GÜNCELLEME BEKLENİYOR","WAITING FOR UPDATE"):T("CANLI","LIVE"))+"  •  "+current.Time.ToString("HH:mm:ss")+"  •  "+T("2 sn yenileme","2 sec refresh")+"  •  "+T("Sensör: ","Sensors: ")+current.Sensors.Count+(current.Error!=""?"  •  "+T("Bazı sensörler okunamadı; Bilgi bölümüne bakın.","Some sensors unavailable; see Info."):"");
}
/// <summary>
/// When the row count is unchanged, cell values are overwritten in place; otherwise all rows are
/// rebuilt. Each row must have no more cells than the grid has columns.
/// </summary>
void Fill(DataGridView d,System.Collections.Generic.List<object[]> rows){
// Keep scroll position and selection across refreshes.
int scroll=d.FirstDisplayedScrollingRowIndex;
// -1 marks "no current cell" so that nothing is reselected afterwards.
int selected=d.CurrentCell==null?-1:d.CurrentCell.RowIndex;
int xScroll=d.HorizontalScrollingOffset;
// Clearing rows drops the scroll position and current cell, which is why both were saved above.
if(d.Rows.Count!=rows.Count){d.Rows.Clear();foreach(var row in rows)d.Rows.Add(row);}
else for(int r=0;r<rows.Count;r++)for(int c=0;c<rows[r].Length;c++)d.Rows[r].Cells[c].Value=rows[r][c];
// Each restore is skipped when the saved row no longer exists, for example after the list has
// shrunk.
if(scroll>=0&&scroll<d.Rows.Count)d.FirstDisplayedScrollingRowIndex=scroll;
if(selected>=0&&selected<d.Rows.Count)d.CurrentCell=d.Rows[selected].Cells[0];
d.HorizontalScrollingOffset=xScroll;}
/// <summary>
/// Applies the search text and the category filter to the current snapshot's sensors, then updates
/// the grid through `Fill`.
/// </summary>
void RenderSensors(){
if(current==null)return;string term=search.Text.Trim();int f=filter.SelectedIndex;
// The search looks at the device, the translated and raw names and the translated type, so Turkish
// or English terms both match. Filter indexes 0 and -1 mean all sensors; 1–5 mean temperature,
// load, fan, storage kind and power/voltage.
var values=current.Sensors.Where(r=>term==""||(r.Device+" "+SensorName(r.Name)+" "+r.Name+" "+TypeName(r.Type)).IndexOf(term,StringComparison.CurrentCultureIgnoreCase)>=0).Where(r=>f<=0||(f==1&&r.Type=="Temperature")||(f==2&&r.Type=="Load")||(f==3&&r.Type=="Fan")||(f==4&&r.Kind=="Storage")||(f==5&&(r.Type=="Power"||r.Type=="Voltage"))).Select(r=>new object[]{r.Device,SensorName(r.Name),TypeName(r.Type),Value(r,r.Value),Value(r,r.Min),Value(r,r.Max)}).ToList();
Fill(sensors,values);}
/// <summary>
/// Translates sensor names only in Turkish mode, using an exact-name table.
/// </summary>
string SensorName(string n){if(english)return n;var map=new System.Collections.Generic.Dictionary<string,string>{{"CPU Total","Toplam işlemci kullanımı"},{"CPU Package","İşlemci paketi"},{"CPU Core","İşlemci çekirdeği"},{"GPU Core","GPU çekirdeği"},{"GPU Memory","GPU belleği"},{"GPU Hot Spot","GPU sıcak nokta"},{"GPU Memory Junction","GPU bellek bağlantısı"},{"Memory Used","Kullanılan bellek"},{"Memory Available","Kullanılabilir bellek"},{"Memory","Bellek"},{"Life","Kalan ömür"},{"Data Written","Toplam yazılan veri"},{"Data Read","Toplam okunan veri"},{"Power On Hours","Çalışma saati"},{"Power On Count","Açılma sayısı"},{"Used Space","Kullanılan alan"},{"Free Space","Boş alan"},{"Total Space","Toplam alan"},{"Temperature","Sıcaklık"},{"Composite Temperature","Birleşik sıcaklık"},{"Read Rate","Okuma hızı"},{"Write Rate","Yazma hızı"},{"Total Activity","Toplam etkinlik"},{"Read Activity","Okuma etkinliği"},{"Write Activity","Yazma etkinliği"},{"Critical Temperature","Kritik sıcaklık eşiği"},{"Warning Temperature","Uyarı sıcaklık eşiği"}};
// Names not in the table get only prefix replacement, so "CPU Core #3" becomes "İşlemci çekirdeği
// #3". Any other name is returned unchanged.
string x;return map.TryGetValue(n,out x)?x:n.Replace("CPU Core #","İşlemci çekirdeği #").Replace("Temperature #","Sıcaklık #");}
/// <summary>
/// Unknown types, and every type in English mode, are returned unchanged.
/// </summary>
string TypeName(string n){if(english)return n;switch(n){case "Temperature":return "Sıcaklık";case "Load":return "Kullanım";case "Clock":return "Frekans";case "Power":return "Güç";case "Voltage":return "Voltaj";case "Current":return "Akım";case "Data":case "SmallData":return "Veri";case "Level":return "Seviye";case "Control":return "Kontrol";case "Factor":return "Sayaç";case "Throughput":return "Aktarım";default:return n;}}
/// <summary>
/// Does nothing before the first snapshot. The default file name carries a timestamp to the second.
/// </summary>
void Export(){if(current==null)return;using(var d=new SaveFileDialog{Filter="CSV (*.csv)|*.csv",FileName="Nordadex-Rapor-"+DateTime.Now.ToString("yyyyMMdd-HHmmss")+".csv"})
if(d.ShowDialog()==DialogResult.OK){try{File.WriteAllText(d.FileName,Report(),new UTF8Encoding(true));}catch(Exception x){MessageBox.Show(x.Message,Text);}}}
/// <summary>
/// Produces semicolon-separated lines in the current language: a header, one line per sensor, one
/// powered-on line per drive and one used-space line per volume.
/// </summary>
string Report(){var x=new StringBuilder();
x.AppendLine(english?"Time;Device;Sensor;Type;Current;Minimum;Maximum":"Zaman;Donanım;Sensör;Tür;Anlık;En düşük;En yüksek");
// Export every sensor; do not limit the CSV to the on-screen filter/search.
foreach(var r in current.Sensors)x.AppendLine(string.Join(";",new[]{current.Time.ToString("s"),r.Device,SensorName(r.Name),TypeName(r.Type),Value(r,r.Value),Value(r,r.Min),Value(r,r.Max)}.Select(Csv)));
// Drive rows reuse the sensor columns: the label goes in the sensor column, the unit in the type
// column and the formatted days and hours in the current column.
foreach(var d in current.Disks)x.AppendLine(string.Join(";",new[]{current.Time.ToString("s"),d.Name,T("Toplam çalışma süresi","Total powered-on time"),T("Gün / saat","Days / hours"),PoweredTime(Find(d.Sensors,"Factor","Power On Hours")),"",""}.Select(Csv)));
foreach(var v in current.Volumes)x.AppendLine(string.Join(";",new[]{current.Time.ToString("s"),v.Name,T("Kullanılan alan","Used space"),"GiB",N(v.Used),"",""}.Select(Csv)));
return x.ToString();}
/// <summary>
/// Quotes every field and doubles inner quotes, so the text a"b becomes "a""b". This keeps
/// semicolons inside a value from splitting the column.
/// </summary>
static string Csv(string s){return "\""+s.Replace("\"","\"\"")+"\"";}
/// <summary>
/// Shows a modal information dialog owned by the main form, in the current language.
/// </summary>
void Help(){using(var dialog=new Form{Text=T("Nordadex Sistem Monitörü 1.2 — Bilgi","Nordadex System Monitor 1.2 — Information"),Size=new Size(860,700),MinimumSize=new Size(650,500),StartPosition=FormStartPosition.CenterParent,BackColor=bg,ForeColor=Color.White,Font=new Font("Segoe UI",12),Icon=Icon}){
var layout=new TableLayoutPanel{Dock=DockStyle.Fill,RowCount=2,ColumnCount=1,Padding=new Padding(22)};layout.RowStyles.Add(new RowStyle(SizeType.Percent,100));layout.RowStyles.Add(new RowStyle(SizeType.Absolute,60));dialog.Controls.Add(layout);
var text=new TextBox{Dock=DockStyle.Fill,Multiline=true,ReadOnly=true,ScrollBars=ScrollBars.Vertical,WordWrap=true,BorderStyle=BorderStyle.None,BackColor=bg,ForeColor=Color.White,Font=new Font("Segoe UI",12.5f),Text=
T("NORDADEX SİSTEM MONİTÖRÜ 1.2\r\n\r\n"+
"Tek EXE: logo, sensör kitaplıkları, lisanslar ve isteğe bağlı sürücü kurucusu programın içindedir. Program dosyalarının ayrı bir klasöre çıkartılması gerekmez.\r\n\r\n"+
"CPU ve anakart sıcaklığı görünmüyorsa aşağıdaki Sensör sürücüsü düğmesinden PawnIO kurulumunu açın. Kurulumdan sonra uygulamayı yeniden başlatın. Sürücü otomatik kurulmaz; düğme yalnız kurulum sihirbazını açar.\r\n\r\n"+
"Genel sensörler yaklaşık 2 saniyede, disk SMART verileri yaklaşık 30 saniyede yenilenir. Minimum ve maksimum değerler mevcut oturuma aittir.\r\n\r\n"+
"— işareti veri alınamadığını veya sensörün desteklenmediğini gösterir. Kalan ömür üreticinin dayanıklılık tahminidir; kalan gün sayısı değildir. USB kutuları ve RAID bazı bilgileri iletmeyebilir.\r\n\r\n"+
"GPU özeti en yüksek bildirilen GPU sıcaklığını gösterir. Çekirdek ve sıcak nokta sensörleri aşağıdaki tabloda ayrıdır. Bazı teknik sensör adları üreticinin bildirdiği biçimde kalır.\r\n\r\n"+
"Yerel çalışır. Sensör altyapısı: LibreHardwareMonitor 0.9.6 (MPL-2.0).",
"NORDADEX SYSTEM MONITOR 1.2\r\n\r\n"+
"One EXE: the logo, sensor libraries, licenses and optional driver installer are embedded. No adjacent application files or extraction folder are required.\r\n\r\n"+
"If CPU or motherboard temperatures are missing, use Sensor driver below to open the PawnIO setup wizard. Restart the application after installing the driver. The driver is not installed automatically.\r\n\r\n"+
"General sensors update about every 2 seconds; drive SMART readings about every 30 seconds. Minimum and maximum values apply to the current session.\r\n\r\n"+
"A dash means unavailable or unsupported. Life left is the manufacturer's endurance estimate, not a prediction of remaining days. USB bridges and RAID may hide some readings.\r\n\r\n"+
"The GPU summary shows the highest reported GPU temperature. Individual core and hotspot sensors are listed separately below.\r\n\r\n"+
"Runs locally. Sensor engine: LibreHardwareMonitor 0.9.6 (MPL-2.0).")};
// Any collector error text is appended below the fixed help text.
if(current!=null&&current.Error!="")text.AppendText("\r\n\r\n"+current.Error);
layout.Controls.Add(text,0,0);var panel=new FlowLayoutPanel{Dock=DockStyle.Fill,FlowDirection=FlowDirection.LeftToRight,Padding=new Padding(0,12,0,0)};
var sensorButton=new Button{Text=T("Sensör sürücüsü","Sensor driver"),Width=190};var licenses=new Button{Text=T("Lisanslar","Licenses"),Width=140};var close=new Button{Text=T("Kapat","Close"),Width=120};
foreach(var b in new[]{sensorButton,licenses,close})StyleButton(b);
// Launches the installer path from `Assets.InstallPath` through the shell. Any failure is shown in
// a message box instead of propagating.
sensorButton.Click+=delegate{try{string setup=Assets.InstallPath();System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(setup){UseShellExecute=true});}catch(Exception x){MessageBox.Show(x.Message,Text);}};
// The license viewer is modal and owned by the help dialog, so it stays on top of that dialog.
licenses.Click+=delegate{using(var f=new Form{Text=T("Bileşen lisansları","Component licenses"),Size=new Size(880,720),StartPosition=FormStartPosition.CenterParent})
{f.Controls.Add(new TextBox{Dock=DockStyle.Fill,Multiline=true,ReadOnly=true,ScrollBars=ScrollBars.Both,WordWrap=false,Font=new Font("Segoe UI",11),Text=Assets.Licenses()});f.ShowDialog(dialog);}};
close.Click+=delegate{dialog.Close();};panel.Controls.AddRange(new Control[]{sensorButton,licenses,close});layout.Controls.Add(panel,0,1);dialog.ShowDialog(this);}}
/// <summary>
/// Self-test entry point: it sets the language and window size now, then runs the checks after the
/// form has been shown. Each check throws on failure.
/// </summary>
public void Smoke(string path,bool en,bool small){english=en;language.SelectedIndex=en?1:0;Translate();if(small)Size=MinimumSize;
// The 12-second wait gives the collector time to publish a snapshot. The timer stops itself so the
// checks run only once.
Shown+=delegate{var capture=new System.Windows.Forms.Timer{Interval=12000};capture.Tick+=delegate{capture.Stop();current=collector.Latest;Render();
if(current==null)throw new Exception("No sensor snapshot");
// Each language switch goes through the real handler, so it also writes the choice to the settings
// file and retranslates.
language.SelectedIndex=0;if(!title.Text.Contains("Monitörü")||language.Text!="Türkçe")throw new Exception("Turkish language failed");
// 49 h = 2 days + 1 h; 24 h = 1 day; <24 h = 0 days; unknown stays unknown
// instead of implying the drive is zero time old.
if(PoweredTime(49)!="2 gün 1 saat"||PoweredTime(24)!="1 gün 0 saat"||PoweredTime(23)!="0 gün 23 saat"||PoweredTime(0)!="0 gün 0 saat"||PoweredTime(null)!="—"||PoweredTime(-1)!="—")throw new Exception("Powered-on days conversion failed");
// Checks that switching to English changes both the title and the selected language text.
language.SelectedIndex=1;if(title.Text!="Nordadex System Monitor"||language.Text!="English")throw new Exception("English language failed");
if(PoweredTime(49)!="2 days 1 hrs")throw new Exception("English powered-on time failed");
// Assumes the search box is empty at this point, so the temperature filter alone must yield
// exactly the temperature readings.
filter.SelectedIndex=1;if(sensors.Rows.Count!=current.Sensors.Count(r=>r.Type=="Temperature"))throw new Exception("Temperature filter failed");
// A term that no sensor name is expected to contain must empty the grid.
search.Text="NORDADEX_NO_MATCH_918726";if(sensors.Rows.Count!=0)throw new Exception("Search failed");
search.Text="";filter.SelectedIndex=0;if(sensors.Rows.Count!=current.Sensors.Count)throw new Exception("Filter reset failed");
// Splitting on newlines also yields a trailing empty element, so the count is a loose lower bound
// of header plus sensor rows.
language.SelectedIndex=en?1:0;string csv=Report();if(csv.Split(new[]{'\n'}).Length<current.Sensors.Count+1)throw new Exception("Report rows missing");File.WriteAllText(path+".csv",csv,new UTF8Encoding(true));
// Captures the whole form as an image and saves it at `path`, next to the .csv and .txt outputs.
using(Bitmap img=new Bitmap(Width,Height))
{DrawToBitmap(img,new Rectangle(0,0,Width,Height));img.Save(path);}
// The summary file is written only after every check has passed, and then the form closes.
File.WriteAllText(path+".txt","PASS: language switch, temperature filter, search, reset, CSV export\nSensors="+current.Sensors.Count+"; Disks="+current.Disks.Count+"; CPU="+current.Cpu+"; Error="+current.Error);Close();};capture.Start();};}
}}
