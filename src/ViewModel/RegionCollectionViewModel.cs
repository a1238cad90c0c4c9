/*
 * Holds the map's regions as an observable collection and keeps a RegionCollection model in the
 * same order through the insert, remove, move and clear overrides. Each inserted region gets this
 * collection as Parent and has its Maximum watched, so Size is recalculated whenever a region
 * corner moves or the set of regions changes. Commands create, delete, fix and export regions,
 * load a background image and toggle the warning display. Export renders the bound Canvas to a PNG
 * and builds an HTML image map, filled with PHP warning data, then passes both to the warning
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using QUAREFEN.Workspace.ViewModel;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Funkspiel.DataAccess;
using System.Windows.Media;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Media.Imaging;
using System.Windows.Media.Effects;
using System.Windows.Controls.Primitives;
using System.IO;
using QUAREFEN.Funkspiel.Client.Services;
using System.Xml;
using QUAREFEN.Funkspiel.Properties;
using System.Windows.Controls;
using QUAREFEN.Funkspiel.View;

namespace QUAREFEN.Funkspiel.ViewModel
{
	/// <summary>
	/// Property notifications are raised through ObservableCollection's protected
	/// OnPropertyChanged, wrapped by the private helper at the end of the class.
	/// </summary>
	public class RegionCollectionViewModel : ObservableCollection<RegionViewModel>, INotifyPropertyChanged
	{
		#region Events
		public ICommand NewCommand { get; private set; }
		public ICommand DeleteCommand { get; private set; }
		public ICommand LoadTemplateCommand { get; private set; }
		public ICommand ExportCommand { get; private set; }
		public ICommand FixCommand { get; private set; }
		public ICommand WriteWarningCommand { get; private set; }
		#endregion

		#region Properties
		/// <summary>
		/// Underlaying View
		/// </summary>
		public Canvas View { get; set; }
		/// <summary>
		/// Für die Serialisierung ObservableCollection nicht geeignet
		/// </summary>
		public RegionCollection Model { get; set; }

		/// <summary>
		/// Background Image
		/// </summary>
		private ImageSource _NOTUSE_Background;
		public ImageSource Background
		{
			set
			{
				if (_NOTUSE_Background == value)
					return;

				_NOTUSE_Background = value;

				OnPropertyChanged("Background");
			}
			get
			{
				return _NOTUSE_Background;
			}
		}


		/// <summary>
		/// Selected Item
		/// </summary>
		private RegionViewModel _NOTUSE_SelectedItem;
		public RegionViewModel SelectedItem
		{
			set
			{
				if (_NOTUSE_SelectedItem == value)
					return;

				_NOTUSE_SelectedItem = value;

				// EditorVisibility is computed from SelectedItem, so it is announced together with
				// it to refresh its bindings.
				OnPropertyChanged("SelectedItem");
				OnPropertyChanged("EditorVisibility");
			}
			get
			{
				return _NOTUSE_SelectedItem;
			}
		}
		/// <summary>
		/// Sichtbarkeit des Editors
		/// </summary>
		public Visibility EditorVisibility
		{
			get
			{
				if (SelectedItem != null)
					return Visibility.Visible;
				return Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Alle Warnstufen
		/// </summary>
		public List<WarningState> AllStates { get; private set; }

		/// <summary>
		/// Warnungen anzeigen?
		/// </summary>
		private Visibility _NOTUSE_ShowWarnings;
		/// <summary>
		/// Starts as Collapsed from the constructor and is switched by WriteWarning.
		/// </summary>
		public Visibility ShowWarnings
		{
			set
			{
				if (_NOTUSE_ShowWarnings == value)
					return;
				_NOTUSE_ShowWarnings = value;
				OnPropertyChanged("ShowWarnings");
			}
			get
			{
				return _NOTUSE_ShowWarnings;
			}
		}

		/// <summary>
		/// Url zum aktuellen Standort
		/// </summary>
		private string _NOTUSE_MapUrl;
		public string MapUrl
		{
			set
			{
				if (_NOTUSE_MapUrl == value)
					return;
				_NOTUSE_MapUrl = value;

				OnPropertyChanged("MapUrl");
			}
			get
			{
				return _NOTUSE_MapUrl;
			}
		}

		/// <summary>
		/// Größe der Karte
		/// </summary>
		public PointViewModel Size { get; private set; }

		#region Rights
		public bool IsEditable { get; private set; }
		#endregion
		#endregion

		#region Constructor
		/// <summary>
		/// Model must exist before the first region is inserted, because InsertItem mirrors every
		/// insert into it. IsEditable is taken once here from the current user's rights.
		/// </summary>
		public RegionCollectionViewModel()
		{
			this.NewCommand = new Command(p => NewRegion());
			this.DeleteCommand = new Command(p => DeleteRegion());
			this.LoadTemplateCommand = new Command(p => LoadTemplate());
			this.ExportCommand = new Command(p => Export());
			this.FixCommand = new Command(p => Fix());
			this.WriteWarningCommand = new Command(p => WriteWarning());
			this.ShowWarnings = Visibility.Collapsed;

			this.Size = new PointViewModel();
			this.AllStates = GlobalRepositoryCache.WarningStates;

			this.Model = new RegionCollection();

			// Rights
			var authService = ServiceFactory.Get<AuthenticationService>();
			IsEditable = authService.Authentication.User.Rights.Contains(Right.ManageWarnings);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Size is the largest Maximum over all regions, never below zero because both values start
		/// at 0. Example: regions with Maximum (120,80) and (60,200) give Size (120,200); an empty
		/// collection gives (0,0).
		/// </summary>
		private void ReCalcSize()
		{
			double x = 0;
			double y = 0;

			foreach (RegionViewModel region in this)
			{
				x = Math.Max(region.Maximum.X, x);
				y = Math.Max(region.Maximum.Y, y);
			}

			Size.MoveTo(x, y);
		}

		/// <summary>
		/// Neues Element ohne Punkte
		/// </summary>
		private void NewRegion()
		{
			// The four points make a 100 by 100 square. If the new region's Id is negative,
			// InsertItem gives it a free Id when it is added.
			Region region = new Region("Neue Region");
			
			// Standard Grße
			region.Points.Add(new Point(0, 100));
			region.Points.Add(new Point(0, 0));
			region.Points.Add(new Point(100, 0));
			region.Points.Add(new Point(100, 100));

			Add(new RegionViewModel(region));
		}

		/// <summary>
		/// Löscht das ausgewählte Element.
		/// </summary>
		private void DeleteRegion()
		{
			// If several regions are selected, the last one in the collection is removed; if none
			// is selected, nothing happens.
			RegionViewModel region = null;
			foreach (RegionViewModel r in this)
			{
				if (r.IsSelected)
					region = r;
			}
			if (region != null)
				Remove(region);
		}

		/// <summary>
		/// Hintergrundbild hinzufügen
		/// </summary>
		private void LoadTemplate()
		{
			// Background changes only when the dialog returns true; the chosen file path is loaded
			// as a bitmap.
			OpenFileDialog ofd = new OpenFileDialog();

			if (ofd.ShowDialog() == true)
			{
				Background = new BitmapImage(new Uri(ofd.FileName));
			}
		}


		/// <summary>
		/// Exportiert die Karte mit allen Regionen und Warnungen.
		/// </summary>
		private void Export()
		{
			// Deselect all
			RegionView.DeselectAll();

			// WarningService
			WarningService service = ServiceFactory.Get<WarningService>();

			// Remove Layout transform
			Transform oldTransform = View.LayoutTransform;
			// The layout transform is taken off for the render and put back afterwards, so the
			// image and the map coordinates use the Canvas's untransformed size.
			View.LayoutTransform = null;

			// 1) Get the size of the control
			var size = new Size(View.ActualWidth, View.ActualHeight);

			// 2) Call Measure and Arrange at least once.
			View.Measure(size);
			// Measure and Arrange lay the Canvas out again at its actual size without the
			// transform before it is rendered.
			View.Arrange(new Rect(size));

			// 3) Render the control
			var rtb = new RenderTargetBitmap((int)(size.Width), (int)(size.Height), 96d, 96d, PixelFormats.Pbgra32);
			// The bitmap is 96 dpi, and the width and height are truncated to whole pixels by the
			// int casts.
			rtb.Render(View);

			// 5) Write file as PNG Bitmap
			PngBitmapEncoder png = new PngBitmapEncoder();
			png.Frames.Add(BitmapFrame.Create(rtb));

			// HTML
			byte[] imageBytes;
			using (var stream = new MemoryStream())
			{
				png.Save(stream);
				// The PNG bytes are held in memory and passed to the service together with the
				// HTML.
				imageBytes = stream.ToArray();
			}

			// Restore
			View.LayoutTransform = oldTransform;

			// 2) Create Maps
			StringBuilder sb2 = new StringBuilder();
			// The img src is written as the literal text {0}, and the regions section as the
			// placeholder {REGIONS}, which is replaced after the writer has finished.
			XmlWriter xmlWriter = XmlWriter.Create(sb2);

			// Document
			xmlWriter.WriteStartElement("html");

			xmlWriter.WriteStartElement("head");

			// Style
			xmlWriter.WriteStartElement("style");
			xmlWriter.WriteStartAttribute("type");
			xmlWriter.WriteValue("text/css");
			xmlWriter.WriteEndAttribute();
			xmlWriter.WriteValue(Resources.WarningExportCSS);
			xmlWriter.WriteEndElement(); // style

			xmlWriter.WriteEndElement();

			xmlWriter.WriteStartElement("body");

			// Image
			xmlWriter.WriteStartElement("img");
			xmlWriter.WriteAttributeString("src", "{0}");
			xmlWriter.WriteAttributeString("border", "0");
			xmlWriter.WriteAttributeString("usemap", "#Map");
			xmlWriter.WriteEndElement();

			// Map
			xmlWriter.WriteStartElement("map");
			xmlWriter.WriteAttributeString("name", "Map");
			foreach (RegionViewModel region in this)
			{
				xmlWriter.WriteStartElement("area");
				xmlWriter.WriteAttributeString("shape", "poly");

				// Coords
				StringBuilder sb3 = new StringBuilder();
				foreach (PointViewModel point in region.Points)
				{
					if (sb3.Length > 0)
						sb3.Append(",");
					// Coordinates use the absolute point positions joined by commas, for example
					// points (10,20) and (30,40) give "10,20,30,40", the poly format of an HTML
					// area.
					sb3.Append(point.AbsoluteX);
					sb3.Append(",");
					sb3.Append(point.AbsoluteY);
				}

				xmlWriter.WriteAttributeString("coords", sb3.ToString());
				xmlWriter.WriteAttributeString("title", region.Name);
				// Each area links to a query string carrying the region's Id, which is also the
				// key used in the PHP data below.
				xmlWriter.WriteAttributeString("href", "?region=" + region.Id);
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement(); //Map

			// Regions
			xmlWriter.WriteValue("{REGIONS}");
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement(); // html
			xmlWriter.Flush();
			// The writer is flushed before the StringBuilder is read, so the string holds the
			// complete document.
			var htmlExport = sb2.ToString();
			xmlWriter.Close();


			// 3) Create Warnings
			StringBuilder sb = new StringBuilder();
			foreach (RegionViewModel region in this)
			{
				// Produces lines such as $regions['3']['name'] = "North"; followed by four lines
				// for each filtered warning, keyed by region Id and warning model Id. The state
				// value is written without escaping.
				sb.AppendFormat("$regions['{0}']['name'] = \"{1}\";\n", region.Id, EscapePhp(region.Name));
				foreach (WarningViewModel warning in region.FilteredWarnings)
				{
					sb.AppendFormat("$regions['{0}']['warnings']['{1}']['title'] = \"{2}\";\n", region.Id, warning.Model.Id, EscapePhp(warning.Title));
					sb.AppendFormat("$regions['{0}']['warnings']['{1}']['text'] = \"{2}\";\n", region.Id, warning.Model.Id, EscapePhp(warning.Text));
					sb.AppendFormat("$regions['{0}']['warnings']['{1}']['publisher'] = \"{2}\";\n", region.Id, warning.Model.Id, EscapePhp(warning.Publisher));
					sb.AppendFormat("$regions['{0}']['warnings']['{1}']['state'] = \"{2}\";\n", region.Id, warning.Model.Id, warning.State.State);
				}
			}
			// The PHP assignments replace {0} in the PHP resource text, and the result replaces
			// {REGIONS}. Because this happens after the XmlWriter ran, the inserted text is not
			// escaped by the writer. The {0} in the img src is left in the string given to the
			// service.
			string warnings = Resources.WarningExportPHP.Replace("{0}", sb.ToString());
			htmlExport = htmlExport.Replace("{REGIONS}", warnings);


			// 4) Export
			service.Export(htmlExport, imageBytes, value => this.MapUrl = value);
		}

		/// <summary>
		/// Maskiert einen Wert für eine PHP-Zeichenkette in Anführungszeichen.
		/// </summary>
		private static string EscapePhp(object value)
		{
			// Backslashes are doubled first, so the backslashes added for quotes and dollar signs
			// are not doubled again. A dollar sign is escaped because it starts variable
			// interpolation in a double-quoted PHP string. Example: a"b$c becomes a\"b\$c.
			string text = Convert.ToString(value);
			if (text == null)
				return null;
			return text.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("$", "\\$");
		}

		/// <summary>
		/// Alle Regionen werden fixieren.  Änderungen nicht mehr möglich.
		/// </summary>
		private void Fix()
		{
			// Sets IsFixed on every region; nothing here sets it back.
			foreach (RegionViewModel region in this)
			{
				region.IsFixed = true;
			}
		}

		/// <summary>
		/// Zeigt alle Warnungen
		/// </summary>
		private void WriteWarning()
		{
			// Visible and Hidden both switch to Collapsed; only Collapsed switches to Visible.
			if (ShowWarnings == Visibility.Collapsed)
				ShowWarnings = Visibility.Visible;
			else
				ShowWarnings = Visibility.Collapsed;
		}
		#endregion

		#region Overrides
		/// <summary>
		/// The region is inserted into Model at the same index, which keeps both lists aligned for
		/// RemoveItem and MoveItem.
		/// </summary>
		protected override void InsertItem(int index, RegionViewModel item)
		{
			base.InsertItem(index, item);

			item.Parent = this;
			item.Maximum.PropertyChanged += new PropertyChangedEventHandler(Maximum_PropertyChanged);

			Model.Insert(index, item.Model);

			ReCalcSize();

			// ID Zuordnung
			if (item.Id < 0)
			{
				// Finds the smallest non-negative Id not used by any region. The new item still
				// has a negative Id, so it never matches itself. Of the Count+1 candidates 0 to
				// Count, at most Count-1 are used by the other regions, so one is always found.
				// Example: ids 0, 1 and 3 plus the new item give 2.
				for (int i = 0; i < this.Count + 1; i++)
				{
					bool found = false;
					foreach (RegionViewModel region in this)
					{
						if (region.Id == i)
						{
							found = true;
							break;
						}
					}

					if (!found)
					{
						item.Id = i;
						break;
					}
				}
			}
		}

		/// <summary>
		/// ClearItems does not go through RemoveItem, so each region's Parent and Maximum handler
		/// are released here before the items are dropped.
		/// </summary>
		protected override void ClearItems()
		{
			// Detach every region as RemoveItem does for one.
			foreach (RegionViewModel region in this)
			{
				region.Parent = null;
				region.Maximum.PropertyChanged -= new PropertyChangedEventHandler(Maximum_PropertyChanged);
			}

			base.ClearItems();

			Model.Clear();
			ReCalcSize();
		}

		/// <summary>
		/// Model is reordered after the base move in the same way, taking the region at oldIndex
		/// and inserting it at newIndex. Size is not recalculated because the order does not affect
		/// it.
		/// </summary>
		protected override void MoveItem(int oldIndex, int newIndex)
		{
			base.MoveItem(oldIndex, newIndex);
			Region r = Model[oldIndex];
			Model.Remove(r);
			Model.Insert(newIndex, r);
		}

		/// <summary>
		/// The region is read and detached before the base removal, while index still points to it;
		/// Model.RemoveAt then relies on the two lists being aligned.
		/// </summary>
		protected override void RemoveItem(int index)
		{
			this[index].Parent = null;
			this[index].Maximum.PropertyChanged -= new PropertyChangedEventHandler(Maximum_PropertyChanged);

			base.RemoveItem(index);
			Model.RemoveAt(index);

			ReCalcSize();
		}
		#endregion

		#region Events
		/// <summary>
		/// Only coordinate changes of a region's Maximum affect Size.
		/// </summary>
		void Maximum_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "X" || e.PropertyName == "Y")
				ReCalcSize();
		}
		#endregion

		/// <summary>
		/// Distance in pixels below which an edge snaps; a difference of exactly 10 does not snap.
		/// </summary>
		public const int SnapSize = 10;
		/// <summary>
		/// Holding either Alt key turns snapping off. The region's left and right edges are
		/// compared with both edges of every other region, then the top and bottom edges. Every
		/// test reads the current position, so a later match overrides an earlier one and a later
		/// region overrides an earlier region. Example: Position.X 95 and another region's
		/// Maximum.X 100 differ by 5, so Position.X becomes 100.
		/// </summary>
		internal void Snap(RegionViewModel region)
		{
			// Snapping deaktivieren
			if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
				return;

			foreach (RegionViewModel check in this)
			{
				if (check == region)
					continue;

				// X
				if (Math.Abs(region.Position.X - check.Position.X) < SnapSize)
					region.Position.X = check.Position.X;

				if (Math.Abs(region.Position.X - check.Maximum.X) < SnapSize)
					region.Position.X = check.Maximum.X;

				if (Math.Abs(region.Maximum.X - check.Maximum.X) < SnapSize)
					region.Position.X = check.Maximum.X - region.Size.X;

				if (Math.Abs(region.Maximum.X - check.Position.X) < SnapSize)
					region.Position.X = check.Position.X - region.Size.X;

				// Y
				if (Math.Abs(region.Position.Y - check.Position.Y) < SnapSize)
					region.Position.Y = check.Position.Y;

				if (Math.Abs(region.Position.Y - check.Maximum.Y) < SnapSize)
					region.Position.Y = check.Maximum.Y;

				if (Math.Abs(region.Maximum.Y - check.Maximum.Y) < SnapSize)
					region.Position.Y = check.Maximum.Y - region.Size.Y;

				if (Math.Abs(region.Maximum.Y - check.Position.Y) < SnapSize)
					region.Position.Y = check.Position.Y - region.Size.Y;
			}
		}

		/// <summary>
		/// Wraps the name into event arguments for ObservableCollection's protected notifier.
		/// </summary>
		private void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
		}
	}
}
