/*
 * Shared state between the selection dialog and its caller: two fixed sets of counters, the chosen
 * scope, and four include flags. The include flags default to true and raise PropertyChanged so
 * that checkbox bindings stay in sync, while Selection starts as Selected and is only read after
 * the dialog closes.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Inventory.View.DataForDisplaySelection {
  public class SelectionData : INotifyPropertyChanged {
    internal SelectionData(ObjectsCounters selectedObjects, ObjectsCounters allObjects) {
      this.SelectedObjects = selectedObjects;
      this.AllObjects = allObjects;
      this.Selection = ChosenObjects.Selected;
    }

    public ObjectsCounters SelectedObjects { get; private set; }
    public ObjectsCounters AllObjects { get; private set; }

    #region Settings
    /// <summary>
    /// Raises no PropertyChanged, because no control binds to it; the dialog's buttons set it.
    /// </summary>
    public ChosenObjects Selection {
      get { return __Selection; }
      set {
        __Selection = value;
      }
    }
    private ChosenObjects __Selection = ChosenObjects.Selected;

    /// <summary>
    /// The setter raises PropertyChanged even when the value does not change.
    /// </summary>
    public bool IncludeMainPipes {
      get { return __IncludeMainPipes; }
      set {
        __IncludeMainPipes = value;
        OnPropertyChanged();
      }
    }
    public bool IncludeMainShafts {
      get { return __IncludeMainShafts; }
      set {
        __IncludeMainShafts = value;
        OnPropertyChanged();
      }
    }
    public bool IncludeStatusPipes {
      get { return __IncludeStatusPipes; }
      set {
        __IncludeStatusPipes = value;
        OnPropertyChanged();
      }
    }
    public bool IncludeStatusShafts {
      get { return __IncludeStatusShafts; }
      set {
        __IncludeStatusShafts = value;
        OnPropertyChanged();
      }
    }

    private bool __IncludeMainPipes = true;
    private bool __IncludeMainShafts = true;
    private bool __IncludeStatusPipes = true;
    private bool __IncludeStatusShafts = true;

    #endregion


    public event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// CallerMemberName fills in the setter's property name, for example IncludeMainPipes, which
    /// matches the member the checkbox binding listens for.
    /// </summary>
    private void OnPropertyChanged([CallerMemberName] string propertyName = "") {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
  }
}
