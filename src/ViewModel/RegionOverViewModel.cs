/*
 * Workspace for the region map, with a ribbon group of actions, which keeps the regions in the
 * configuration service as XML under the key "Map". Save writes every region of Regions into that
 * XML, and Load reads it back and refills Regions. Activate adds the ribbon group to Tab and then
 * calls Load; Deactivate removes the group. The ribbon buttons call SaveCommand or the commands of
 * Regions and are enabled only when the user has the ManageWarnings right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QUAREFEN.Workspace.ViewModel;
using System.Windows.Input;
using System.Windows.Controls.Ribbon;
using System.Windows.Media.Imaging;
using System.IO;
using System.Xml;
using QUAREFEN.Funkspiel.Common;
using QUAREFEN.Repository;
using QUAREFEN.Funkspiel.Client.Services;

namespace QUAREFEN.Funkspiel.ViewModel
{
	class RegionOverViewModel : WorkspaceViewModel, IRibbonTabSubViewModel
	{
		#region Events
		public ICommand SaveCommand { get; private set; }
		#endregion

		#region Properties
		public RegionCollectionViewModel Regions { get; private set; }

		public RibbonTab Tab { get; set; }
		public LstWindowViewModel LstViewModel { get; set; }
		public RibbonView RibbonView { get; set; }

		#region Rights
		/// <summary>
		/// Read once in the constructor; InitializeTab copies it into each button's IsEnabled.
		/// </summary>
		public bool IsEditable { get; private set; }
		#endregion
		#endregion

		#region Constructor
		public RegionOverViewModel()
		{
			this.SaveCommand = new Command(p => Save());
			this.Regions = new RegionCollectionViewModel();

			// Rights
			var authService = ServiceFactory.Get<AuthenticationService>();
			IsEditable = authService.Authentication.User.Rights.Contains(Right.ManageWarnings);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Writes a Regions root with one Region per region, holding Id, Position X and Y, Name,
		/// Points with X and Y per Point, State, Angle and IsFixed in that order. Load expects this
		/// layout.
		/// </summary>
		private void Save()
		{
			StringBuilder sb = new StringBuilder();
			XmlWriter xmlWriter = XmlWriter.Create(sb);

			xmlWriter.WriteStartDocument();

			xmlWriter.WriteStartElement("Regions");
			foreach (RegionViewModel region in Regions)
			{
				xmlWriter.WriteStartElement("Region");

				xmlWriter.WriteStartElement("Id");
				xmlWriter.WriteValue(region.Id);
				xmlWriter.WriteEndElement();

				// Position
				xmlWriter.WriteStartElement("Position");
				xmlWriter.WriteStartElement("X");
				xmlWriter.WriteValue(region.Position.X);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteStartElement("Y");
				xmlWriter.WriteValue(region.Position.Y);
				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndElement();

				// Name
				xmlWriter.WriteStartElement("Name");
				xmlWriter.WriteValue(region.Name);
				xmlWriter.WriteEndElement();

				// Points
				xmlWriter.WriteStartElement("Points");
				// Points are stored with their X and Y as held by the collection, not the
				// AbsoluteX and AbsoluteY that Export uses.
				foreach (PointViewModel point in region.Points)
				{
					xmlWriter.WriteStartElement("Point");
					xmlWriter.WriteStartElement("X");
					xmlWriter.WriteValue(point.X);
					xmlWriter.WriteEndElement();
					xmlWriter.WriteStartElement("Y");
					xmlWriter.WriteValue(point.Y);
					xmlWriter.WriteEndElement();
					xmlWriter.WriteEndElement();
				}
				xmlWriter.WriteEndElement();

				// State
				xmlWriter.WriteStartElement("State");
				// Load reads this back with ReadContentAsInt and builds a new WarningState from
				// it.
				xmlWriter.WriteValue(region.Model.State.State);
				xmlWriter.WriteEndElement();

				// Angle
				xmlWriter.WriteStartElement("Angle");
				xmlWriter.WriteValue(region.Angle);
				xmlWriter.WriteEndElement();

				// IsFixed
				xmlWriter.WriteStartElement("IsFixed");
				xmlWriter.WriteValue(region.IsFixed);
				xmlWriter.WriteEndElement();

				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();

			xmlWriter.WriteEndDocument();
			xmlWriter.Flush();
			xmlWriter.Close();

			// Rewrite
			ServiceFactory.Get<ConfigurationService>().Set("Map", sb.ToString());
		}

		/// <summary>
		/// If nothing is stored, or the stored value is not a string, the current regions are kept
		/// and Load returns before clearing them.
		/// </summary>
		private void Load()
		{
			// Rewrite
			object data = ServiceFactory.Get<ConfigurationService>().Get("Map");
			if (string.IsNullOrEmpty(data as string))
				return;

			// The stored regions replace the shown ones, so every activation shows what is stored.
			Regions.Clear();

			// Encoding.Unicode turns the stored string back into UTF-16 bytes for the reader.
			MemoryStream ms = new MemoryStream(Encoding.Unicode.GetBytes(data as string));

			// The first Read lands on the XML declaration from WriteStartDocument, the second on
			// the Regions start tag. The outer loop then takes one Region element per pass and
			// stops at the first node that is not an element, the closing Regions tag.
			XmlReader xmlReader = XmlReader.Create(ms);

			// Document
			xmlReader.Read();

			// Regions
			xmlReader.Read();

			// Reading Nodes
			while (xmlReader.Read() && xmlReader.NodeType == XmlNodeType.Element)
			{
				// Region
				RegionViewModel region = new RegionViewModel();

				// Sub
				XmlReader regionReader = xmlReader.ReadSubtree();

				// Reader Region
				regionReader.Read();

				// Every node of the region is visited, including end tags and text. Each handled
				// case consumes its element, so the next Read moves on to the following element.
				while (regionReader.Read())
				{
					switch (regionReader.Name)
					{
						case "Id":
							{
								// ReadContentAsInt leaves the reader on the Id end tag, which the
								// loop's next Read steps past.
								regionReader.ReadStartElement();
								region.Id = regionReader.ReadContentAsInt();
							}
							break;
						case "Name":
							{
								regionReader.ReadStartElement();
								region.Name = regionReader.ReadContentAsString();
							}
							break;
						case "Position":
							{
								// Sub
								XmlReader positionReader = regionReader.ReadSubtree();
								// Reader Points
								positionReader.Read();

								// The first ReadStartElement consumes the Position tag and the
								// second the X tag. Each value is followed by ReadEndElement, so
								// closing the subtree leaves regionReader on the Position end tag.
								positionReader.ReadStartElement();
								positionReader.ReadStartElement();
								// Position is replaced with a new PointViewModel instead of being
								// written into the existing one.
								region.Position = new PointViewModel();
								region.Position.X = positionReader.ReadContentAsDouble();
								positionReader.ReadEndElement();
								positionReader.ReadStartElement();
								region.Position.Y = positionReader.ReadContentAsDouble();
								positionReader.ReadEndElement();

								positionReader.Close();
							}
							break;
						case "Points":
							{
								// Sub
								XmlReader pointsReader = regionReader.ReadSubtree();
								// Reader Points
								pointsReader.Read();

								// Points
								pointsReader.ReadStartElement();
								// After ReadStartElement consumed the Points tag, the reader
								// stands on a Point tag, and this Read steps onto its X tag. After
								// the last point, Read reaches the end of the subtree and returns
								// false.
								while (pointsReader.Read())
								{
									RegionPointViewModel point = new RegionPointViewModel();
									pointsReader.ReadStartElement();
									point.X = pointsReader.ReadContentAsDouble();
									pointsReader.ReadEndElement();
									pointsReader.ReadStartElement();
									point.Y = pointsReader.ReadContentAsDouble();
									pointsReader.ReadEndElement();
									// Consumes the Point end tag and leaves the reader on the next
									// Point tag or on the Points end tag.
									pointsReader.ReadEndElement();
									region.Points.Add(point);
								}
								pointsReader.Close();
							}
							break;
						case "State":
							{
								regionReader.ReadStartElement();
								region.Model.State = new WarningState(regionReader.ReadContentAsInt());
							}
							break;
						case "Angle":
							{
								regionReader.ReadStartElement();
								region.Angle = regionReader.ReadContentAsDouble();
							}
							break;
						case "IsFixed":
							{
								regionReader.ReadStartElement();
								region.IsFixed = regionReader.ReadContentAsBoolean();
							}
							break;
					}
				}
				// Closing the subtree leaves the outer reader on the Region end tag, so the outer
				// Read moves to the next Region or to the closing Regions tag.
				regionReader.Close();

				// Add
				Regions.Add(region);
			}

			xmlReader.Close();
		}
		#endregion

		private RibbonGroup actionGroup;

		/// <summary>
		/// The enabled state of every button is fixed when the group is built. WriteWarningCommand
		/// has no button in this group.
		/// </summary>
		private void InitializeTab()
		{
			actionGroup = new RibbonGroup();
			actionGroup.Header = "Aktionen";

			RibbonButton saveButton = new RibbonButton();
			saveButton.Label = "Speichern";
			saveButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/save_big.png"));
			saveButton.Command = SaveCommand;
			saveButton.IsEnabled = IsEditable;

			RibbonButton newButton = new RibbonButton();
			newButton.Label = "Neue Region";
			newButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/new_big.png"));
			newButton.Command = Regions.NewCommand;
			newButton.IsEnabled = IsEditable;

			RibbonButton deleteButton = new RibbonButton();
			deleteButton.Label = "Region löschen";
			deleteButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/delete_big.png"));
			deleteButton.Command = Regions.DeleteCommand;
			deleteButton.IsEnabled = IsEditable;

			RibbonButton loadTemplateButton = new RibbonButton();
			loadTemplateButton.Label = "Vorlage laden";
			loadTemplateButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/template.png"));
			loadTemplateButton.Command = Regions.LoadTemplateCommand;
			loadTemplateButton.IsEnabled = IsEditable;

			RibbonButton exportButton = new RibbonButton();
			exportButton.Label = "Exportieren";
			exportButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/export.png"));
			exportButton.Command = Regions.ExportCommand;
			exportButton.IsEnabled = IsEditable;

			RibbonButton fixButton = new RibbonButton();
			fixButton.Label = "Fixieren";
			fixButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/lock.png"));
			fixButton.Command = Regions.FixCommand;
			fixButton.IsEnabled = IsEditable;

			actionGroup.Items.Add(saveButton);
			actionGroup.Items.Add(newButton);
			actionGroup.Items.Add(deleteButton);
			actionGroup.Items.Add(loadTemplateButton);
			actionGroup.Items.Add(exportButton);
			actionGroup.Items.Add(fixButton);
		}

		/// <summary>
		/// Tab must be set beforehand. Load runs on every activation and replaces Regions with the
		/// stored regions.
		/// </summary>
		public void Activate()
		{
			// The group is built on the first activation only and reused afterwards.
			if (actionGroup == null)
				InitializeTab();

			Tab.Items.Add(actionGroup);

			Load();
		}

		public void Deactivate()
		{
			// Removes the same group instance that Activate added, so Tab must still be the same
			// tab.
			Tab.Items.Remove(actionGroup);
		}
	}
}
