/*
 * Base view model for a ribbon tab whose data comes from a service of type TService. InitializeTab
 * builds an action group with a save button and an option group with auto-save, auto-update and
 * refresh controls; Activate and Deactivate add and remove those groups on the tab. The auto-save
 * flag lives in the shared Configuration object, so the tab re-raises its own notifications
 * whenever Configuration changes, and bound controls follow changes made elsewhere. Subclasses
 * supply Refresh and can extend Save.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using QUAREFEN.Funkspiel.Client.Services;
using QUAREFEN.Funkspiel.Model;
using QUAREFEN.Workspace.ViewModel;

namespace QUAREFEN.Funkspiel.ViewModel
{
  internal abstract class HyperCacheRibbonTabViewModel<TService> : LstWindowWorkspaceViewModel, IRibbonTabSubViewModel
    where TService : BaseService
  {
    private bool _AutoUpdate;
    protected RibbonGroup actionGroup;
    protected RibbonGroup optionGroup;

    private TService _Service;

    /// <summary>
    /// Fetched from ServiceFactory on first read and cached in _Service for the lifetime of this
    /// instance.
    /// </summary>
    public TService Service
    {
      get
      {
        if (this._Service == null)
        {
          this._Service = ServiceFactory.Get<TService>();
        }

        return this._Service;
      }
    }

    protected RibbonButton saveButton;

    public Command SaveCommand { get; private set; }
    public Command RefreshCommand {get; private set;}

    /// <summary>
    /// Reads and writes go straight to the shared Configuration. Switching the flag on calls Save
    /// at once, so pending changes are written before saving becomes automatic. IsSaveButtonEnabled
    /// is derived from this value, so it is notified as well.
    /// </summary>
    public bool AutoSave
    {
      get { return Configuration.AutoSave; }
      set
      {
        Configuration.AutoSave = value;

        if (value == true)
        {
          this.Save();
        }

        this.OnPropertyChanged("AutoSave");
        this.OnPropertyChanged("IsSaveButtonEnabled");
      }
    }

    /// <summary>
    /// The inverse of AutoSave, so the save button is disabled whenever auto-save is on.
    /// </summary>
    public bool IsSaveButtonEnabled
    {
      get { return this.AutoSave == false; }
    }

    public bool IsAutoSaveEnabled
    {
      get { return true; }
    }

    public virtual string AutoSaveToolTip
    {
      get { return "Speichert jede Änderung sofort (Nur mit HyperCache möglich)"; }
    }

    public bool AutoUpdate
    {
      get { return this._AutoUpdate; }
      set
      {
        // Returning early on an unchanged value avoids a redundant change notification to the
        // bound checkbox.
        if (this._AutoUpdate == value)
        {
          return;
        }

        this._AutoUpdate = value;
        this.OnPropertyChanged("AutoUpdate");
      }
    }

    /// <summary>
    /// Always false, so the auto-update checkbox bound to it stays disabled: it shows the
    /// AutoUpdate value, which the constructor sets to true, but the user cannot toggle it.
    /// </summary>
    public bool IsAutoUpdateEnabled
    {
      get { return false; }
    }

    public virtual string AutoUpdateToolTip
    {
      get { return "Aktualisiert die Liste sofort, nachdem sie sich geändert haben (Nur mit HyperCache möglich)"; }
    }

    protected abstract void Refresh();

    public HyperCacheRibbonTabViewModel()
      : base()
    {
      this.SaveCommand = new Command(delegate { this.Save(); });
      this.RefreshCommand = new Command(delegate { this.Refresh(); });
      this.AutoUpdate = true;
      // Any Configuration property change re-raises AutoSave and IsSaveButtonEnabled, whatever its
      // name, so the checkbox and save button stay in step when the setting is changed outside
      // this tab.
      Configuration.PropertyChanged += Configuration_PropertyChanged;
    }

    protected override void InitializeTab()
    {
      base.InitializeTab();

      #region Action

      this.actionGroup = new RibbonGroup();
      this.actionGroup.Header = "Aktionen";
    
      // Save
      this.saveButton = new RibbonButton();
      this.saveButton.Label = "Speichern";
      this.saveButton.LargeImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/save_big.png"));
      this.saveButton.Command = this.SaveCommand;
      // This is a one-way binding. It updates when the AutoSave setter or the Configuration
      // handler raises IsSaveButtonEnabled.
      this.saveButton.SetBinding(UIElement.IsEnabledProperty, new Binding("IsSaveButtonEnabled") { Source = this, Mode = BindingMode.OneWay });
      this.actionGroup.Items.Add(this.saveButton);

      #endregion

      #region Optionen

      this.optionGroup = new RibbonGroup();
      this.optionGroup.Header = "HyperCache";

      // AutoSave
      var autoSave = new RibbonCheckBox();
      autoSave.Label = "Automatisch speichern";
      // IsChecked binds two-way by default, so ticking the box runs the AutoSave setter, including
      // its immediate Save.
      autoSave.SetBinding(ToggleButton.IsCheckedProperty, new Binding("AutoSave") { Source = this });
      autoSave.SetBinding(UIElement.IsEnabledProperty, new Binding("IsAutoSaveEnabled") { Source = this, Mode = BindingMode.OneWay });
      // The tooltip title is bound to a virtual property, so subclasses can replace the text
      // without touching this setup.
      autoSave.SetBinding(RibbonButton.ToolTipTitleProperty, new Binding("AutoSaveToolTip") { Source = this, Mode = BindingMode.OneWay });
      this.optionGroup.Items.Add(autoSave);

      // AutoUpdate
      var autoUpdate = new RibbonCheckBox();
      autoUpdate.Label = "Automatisch aktualisieren";
      autoUpdate.SetBinding(ToggleButton.IsCheckedProperty, new Binding("AutoUpdate") { Source = this });
      autoUpdate.SetBinding(UIElement.IsEnabledProperty, new Binding("IsAutoUpdateEnabled") { Source = this, Mode = BindingMode.OneWay });
      autoUpdate.SetBinding(RibbonButton.ToolTipTitleProperty, new Binding("AutoUpdateToolTip") { Source = this, Mode = BindingMode.OneWay });
      this.optionGroup.Items.Add(autoUpdate);

      // Aktualisieren
      var refresh = new RibbonButton();
      refresh.Label = "Aktualisieren";
      refresh.SmallImageSource = new BitmapImage(new Uri("pack://application:,,,/brariZo;component/Resources/Images/refresh.png"));
      refresh.Command = this.RefreshCommand;
      this.optionGroup.Items.Add(refresh);
      #endregion
    }

    void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      this.OnPropertyChanged("AutoSave");
      this.OnPropertyChanged("IsSaveButtonEnabled");
    }

    public override void Activate()
    {
      // This guard stops the groups from being added a second time when Activate is called on an
      // already active tab.
      if (this.isActivated == true)
        return;

      base.Activate();
      this.Tab.Items.Add(this.actionGroup);
      this.Tab.Items.Add(this.optionGroup);
    }

    public override void Deactivate()
    {
      base.Deactivate();
      this.Tab.Items.Remove(this.actionGroup);
      this.Tab.Items.Remove(this.optionGroup);
    }

    public RibbonView RibbonView { get; set; }

    /// <summary>
    /// The base version only calls ResetFocusForRibbonButton. Both SaveCommand and switching
    /// AutoSave on lead here, so overrides handle both paths.
    /// </summary>
    protected virtual void Save()
    {
      this.ResetFocusForRibbonButton();
    }
  }
}
