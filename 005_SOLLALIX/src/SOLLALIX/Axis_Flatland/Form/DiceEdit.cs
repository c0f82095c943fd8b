/*
 * Form classes that work over a LandDataTable. DiceEdit edits one row and adds row navigation, a
 * switch to the grid, detail tabs and info pop-ups for combo-table fields. DetailEdit and DiceInfo
 * reuse DiceEdit with medium and minimised view modes. DicePrompt and DetailPrompt are search
 * prompts, and DiceDataGrid and DetailDataGrid are grids. Each constructor registers its handlers
 * with InitAction before calling Init. Switching views is done by calling SetFlat on the host
 * form. The subclass handlers cast ndParent to DiceEdit, so they expect a DiceEdit host. Most
 * methods catch exceptions, report them through ShowException and return false.
 */
using System;

using SOLLALIX.Cube_Const;
using SOLLALIX.Model_AppXml;
using SOLLALIX.Model_Collection;
using SOLLALIX.Model_Command;
using SOLLALIX.Model_Const;
using SOLLALIX.Model_Exception;
using SOLLALIX.Model_Xml;
using SOLLALIX.Platform_2D;
using SOLLALIX.Platform_Core;
using SOLLALIX.Platform_Enum;
using SOLLALIX.View_Const;
using SOLLALIX.Axis_Core;
using SOLLALIX.Axis_Data;
using SOLLALIX.Model_Core;

namespace SOLLALIX.Axis_Flatland.Form
{
  /// <summary> Main class to manipulate a Form based at Data Table. </summary>
  public class DiceEdit : z_SOLLALIX.Deprecated.Desktop_Edit_old
  {
    private const string Name = "DiceEdit";

    private AxisWindow axWindow
    {
      get
      {
        return AxisMundi.axWindow;
      }
    }
    private PlatformKeyboard ndKeyboard
    {
      get
      {
        return axWindow.ndKeyboard;
      }
    }

    /// <summary>
    /// Serves as the root assigned to the info table built in DiceLabelInfo.
    /// </summary>
    protected RackData rcData
    {
      get
      {
        return AxisMundi.axProject.rcData;
      }
    }

    /// <summary>
    /// Only the "DetailTab" source loads a detail table. Any other source throws
    /// Error_Object_Implemented, which is caught and reported, and the method returns false.
    /// </summary>
    public override bool ActionDetailTab(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        if (parCommand.atSource == "DetailTab")
        {
          return LoadDetailTable();
        }
        throw new Error_Object_Implemented("Action", parCommand.atAction);
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "ActionDetailTab");
      }
      return vrResult;
    }
    public override bool ActionEdit(hcFormButton parCommand)
    {
      return ActionEdit(new DiceCommand(parCommand));
    }
    /// <summary>
    /// Next and Prev move one row forward or back through IncrementRow and load that row.
    /// hcDataGrid sends hcEditFormBack to the table's grid and, if accepted, shows the grid in the
    /// host. Every other button goes to EvalFormButton.
    /// </summary>
    public override bool ActionEdit(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        switch (parCommand.ParseAction<hcFormButton>())
        {
          case hcFormButton.hcEditFormNext:
            vrResult = LoadRow_Deprecated(IncrementRow(1));
            break;
          case hcFormButton.hcEditFormPrev:
            vrResult = LoadRow_Deprecated(IncrementRow(-1));
            break;
          case hcFormButton.hcDataGrid:
          {
            var ndGrid = ndLandTable.CreateOrGetDataGrid();
            if (ndGrid.ActionButton(hcFormButton.hcEditFormBack))
            {
              vrResult = ndParent.SetFlat(ndGrid);
            }
            break;
          }
          default:
            vrResult = EvalFormButton(parCommand);
            break;
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "ActionEdit");
      }
      return vrResult;
    }
    /// <summary>
    /// Only clicks from "Edit_grid_fields" are handled; labels from any other source return false.
    /// </summary>
    public override bool ActionLabel(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        if (parCommand.atSource == "Edit_grid_fields")
        {
          vrResult = EvalLabelClick(parCommand);
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "ActionLabel");
      }
      return vrResult;
    }
    /// <summary>
    /// Depends on ndDetailTable having been set by LoadDetailTable. The prompt is shown only when
    /// its input panel is built.
    /// </summary>
    internal bool CreateOrGetDetailPrompt()
    {
      var vrResult = false;
      try
      {
        var pmDetail = ndDetailTable.CreateOrGetPrompt<DetailPrompt>();
        if (pmDetail.PanelInput())
        {
          vrResult = SetFlat(pmDetail);
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "CreateOrGetDetailPrompt");
      }
      return vrResult;
    }
    /// <summary>
    /// The selected tab index picks the detail table; for example, tab 1 uses scDetail[1]. A
    /// negative index, meaning no tab is selected, returns true and changes nothing. The table
    /// chosen here is the one DetailEdit and CreateOrGetDetailPrompt later act on.
    /// </summary>
    internal bool LoadDetailTable()
    {
      var vrResult = false;
      try
      {
        var iSelected = ndlrTabbed.atSelected;
        if (iSelected < 0) 
        {
          return true;
        }
        ndDetailTable = ndLandTable.scDetail[iSelected];
        var ndGrid = ndDetailTable.CreateOrGetDataGrid<DetailDataGrid>();
        // The grid is rebuilt only when its data refresh succeeds, but SetFlat is attempted either
        // way.
        if (ndGrid.RefreshDataSheet())
        {
          ndGrid.CreateFlat();
        }

        vrResult = SetFlat(ndGrid);
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "LoadDetailTable");
      }
      return vrResult;
    }
    public override bool DetailEdit()
    {
      var vrResult = false;
      try
      {
        var ndEdit = ndDetailTable.CreateOrGetEdit<DetailEdit>();
        if (ndEdit.LoadRow())
        {
          vrResult = SetFlat(ndEdit);
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "DetailEdit");
      }
      return vrResult;
    }
    /// <summary>
    /// Called from the DiceInfo toolbar with the info table. The "ForeignField" that DiceLabelInfo
    /// stored names the field on this form. The name of the element that has keyboard focus is
    /// passed as both the third and fifth arguments of SetComboTable, while the combo's table name
    /// is kept. After that, the combo and the texture are refreshed.
    /// </summary>
    internal bool ApplyDisplayField(LandDataTable parLandTable)
    {
      var vrResult = false;
      try
      {
        var atForeign = parLandTable.ndKeyValue.ValueStr("ForeignField");
        NodeField ndField = scField[atForeign];
        var atDisplay = ndKeyboard.FocusElement().atName;

        ndField.SetComboTable(ndField.ndComboTable.atName, "", atDisplay, "", atDisplay);

        if (ComboRefresh(atForeign))
        {
          vrResult = RefreshTexture();
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "ApplyDisplayField");
      }
      return vrResult;
    }
    public virtual DiceInfo CreateDiceInfo(RawTable parRawTable)
    {
      return new LandDataTable(parRawTable, ndHyperApp).CreateOrGetEdit<DiceInfo>();
    }
    /// <summary>
    /// The action names a panel control, and that control's tag holds the field name. Only
    /// ComboTable fields open an info form; any other field returns true and does nothing.
    /// </summary>
    private bool EvalLabelClick(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        var atForeignField = scInput.ndPanel[parCommand.atAction].GetTag<string>();
        if (scField[atForeignField].atComboType != sollalix_ComboType.ComboTable)
        {
          vrResult = true;
        }
        else
        {
          vrResult = DiceLabelInfo(atForeignField);
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "EvalLabelClick");
      }
      return vrResult;
    }
    /// <summary>
    /// SyntaxSplit divides atComboList into parts. The trimmed second part is the title, and the
    /// first comma item of the first part is the filter column. For example, a first part of
    /// "Id,Name" with ComboSql giving "7" queries all columns where "Id = 7".
    /// </summary>
    private bool DiceLabelInfo(string parForeignField)
    {
      var vrResult = false;
      try
      {
        var ndField = scField[parForeignField];

        string[] arSyntax = GearAux.SyntaxSplit(ndField.atComboList);
        var atTitle = arSyntax[1].Trim();
        var atSource = arSyntax[0].Split(',')[0];
        var rwData = ndField.ndComboTable.ndViewer.ParseTable("*", atSource + " = " + base.ComboSql(ndField, parForeignField), "");
        rwData.atCanFilter = false;
        rwData.scRoot = rcData;
      
        var kv = rwData.ndKeyValue;
        kv.SetValue("FormTitle", $"Info: {atTitle}");
        // These stored keys let DiceInfo and ApplyDisplayField later find the title and the
        // originating field.
        kv.SetValue("ForeignField", parForeignField);

        var dcInfo = CreateDiceInfo(rwData);

        // The info form is shown only when a row is loaded.
        if (dcInfo.LoadRow())
        {
          vrResult = SetFlat(dcInfo);
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "DiceLabelInfo");
      }
      return vrResult;
    }

    public bool ApplyChanges()
    {
      return base.ApplyChanges();
    }
    /// <summary>
    /// Wraps the single key into a one-element array for the composite-key overload.
    /// </summary>
    public bool RowByPKey(object parPKey)
    {
      return RowByPKey(new[] { parPKey });
    }
    public bool RowByPKey(object[] parPKey)
    {
      var vrResult = false;
      try
      {
        var rwEdit = ndLandTable.scRow.GetByPKey(parPKey);
        vrResult = LoadRow_Deprecated(rwEdit);
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "RowByPKey");
      }
      return vrResult;
    }
    /// <summary>
    /// Clears the current child only when it is a DiceInfo; otherwise it returns false and leaves
    /// the current child in place.
    /// </summary>
    internal bool DiceInfoClose()
    {
      var vrResult = false;
      try
      {
        if (ndCurrent is DiceInfo)
        {
          vrResult = SetFlat(null);
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "DiceInfoClose");
      }
      return vrResult;
    }
    /// <summary>
    /// Form layout runs only when CreateFormInput returns an input. If the deprecated panel is
    /// created, InitDetail's result overwrites the layout result, so a failed layout can still
    /// return true.
    /// </summary>
    public bool InitFlat()
    {
      var vrResult = false;
      try
      {
        ndFormInput = CreateFormInput();
        if (ndFormInput != null)
        {
          vrResult = FormLayout(scField, ndFormInput, ndActLabel);
        }
        var ndPanel = new z_SOLLALIX.Deprecated.DeprecatedDesktopEdit(this);
        if (ndPanel.CreateFormPanel())
        {
          vrResult = InitDetail();
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "InitFlat");
      }
      return vrResult;
    }

    /// <summary>
    /// Defaults to the maximised view mode.
    /// </summary>
    public DiceEdit(LandDataTable parTable) : this(parTable, hcFormViewMode.hcMaximize)
    {
    }

    public DiceEdit(LandDataTable parTable, hcFormViewMode parViewMode) : base(nameof(DiceEdit), parTable, parViewMode)
    {
      InitAction(this, ActionEdit, ActionLabel, ActionDetailTab);
      Init();
    }
  }
  // ***
  // ***    Edit form for type Detail
  // ***
  /// <summary>
  /// Main class to display a Detail Data table as an HyperCube form
  /// </summary>

  public class DetailEdit : DiceEdit
  {
    private const string Name = "DetailEdit";
    /// <summary>
    /// hcDataGrid goes back to the detail grid and shows it in the host DiceEdit; every other
    /// button is handled by ActionEdit.
    /// </summary>
    public virtual bool ActionDetail(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        if (parCommand.ParseAction<hcFormButton>() == hcFormButton.hcDataGrid)
        {
          var dgDetail = ndLandTable.CreateOrGetDataGrid<DetailDataGrid>();
          if (dgDetail.ActionButton(hcFormButton.hcEditFormBack))
          {
            vrResult = ((DiceEdit)ndParent).SetFlat(dgDetail);
          }
          return vrResult;
        }
        vrResult = ActionEdit(parCommand);
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "ActionDetail");
      }
      return vrResult;
    }

    public DetailEdit(LandDataTable parTable) : base(parTable, hcFormViewMode.hcMedium)
    {
      InitAction(this, ActionDetail);
      Init();
    }
  }

  public class DiceInfo : DiceEdit
  {
    private const string Name = "DiceInfo";
    /// <summary>
    /// DisplayField applies the focused element's name to the host's field, Close asks the host to
    /// drop this info form, and every other button goes to ActionEdit.
    /// </summary>
    public virtual bool ActionInfo(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        var atButton = parCommand.ParseAction<hcFormButton>();

        switch (atButton)
        {
          case hcFormButton.tbarInfoDisplayField:
            var ieEdit = (DiceEdit)ndParent;
            vrResult = ieEdit.ApplyDisplayField(ndLandTable);
            break;
          case hcFormButton.tbarInfoClose:
            vrResult = ((DiceEdit)ndParent).DiceInfoClose();
            break;
          default:
            vrResult = ActionEdit(parCommand);
            break;
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "ActionInfo");
      }
      return vrResult;
    }
    public DiceInfo(LandDataTable parTable) : base(parTable, hcFormViewMode.hcMinimize)
    {
      InitAction(this, ActionInfo);
      Init();
    }
  }

  /// <summary>
  /// Main class to manipulate a form prompt search
  /// </summary>
  public class DetailPrompt : DicePrompt
  {
    private const string Name = "DetailPrompt";
    /// <summary>
    /// HideFilter hands the result back through the host's DetailResult(true); every other button
    /// goes to ActionPrompt.
    /// </summary>
    public virtual bool ActionDetail(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        var reParent = (DiceEdit)ndParent;
        if (parCommand.ParseAction<hcFormButton>() == hcFormButton.HideFilter)
        {
          vrResult = reParent.DetailResult(true);
        }
        else
        {
          vrResult = ActionPrompt(parCommand);
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "ActionDetail");
      }
      return vrResult;
    }
    public DetailPrompt(LandDataTable parTable) : base(parTable)
    {
      InitAction(this, ActionDetail);
      Init();
    }
  }

  public class DicePrompt : z_SOLLALIX.Deprecated.DesktopCriteria
  {
    private const string Name = "DicePrompt";
    /// <summary>
    /// Search, filter-sort and sort-only record this prompt on the command and hand it to the
    /// table's grid; the grid is shown in the host when it accepts. Any other button is recorded
    /// the same way and then forwarded to the host's DesktopCommand.
    /// </summary>
    public virtual bool ActionPrompt(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        switch (parCommand.ParseAction<hcFormButton>())
        {
          case hcFormButton.hcPromptSearch:
          case hcFormButton.FilterSort:
          case hcFormButton.SortOnly:
            parCommand.SetFlat(this);
            var dgResult = ndLandTable.CreateOrGetDataGrid();
            if (dgResult.ActionDataGrid(parCommand))
            {
              vrResult = ndParent.SetFlat(dgResult);
            }
            break;
          default:
            parCommand.SetFlat(this);
            vrResult = ndParent.DesktopCommand(parCommand);
            break;
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "ActionPrompt");
      }
      return vrResult;
    }
    public DicePrompt(LandDataTable parTable) : base("Prompt", parTable, hcFormViewMode.hcAuto)
    {
      InitAction(this, ActionPrompt);
      Init();
    }
  }

  // ***
  // ***    Main class to display a Detail Data table as an HyperCube Grid Data
  // ***

  public class DetailDataGrid : DiceDataGrid
  {
    private const string Name = "DetailDataGrid";    
    /// <summary>
    /// Edit and prompt requests go to the host DiceEdit's detail methods, which act on its
    /// ndDetailTable; other buttons use the normal grid handling.
    /// </summary>
    public virtual bool ActionDetail(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        var dlDetail = (DiceEdit)ndParent;
        switch (parCommand.ParseAction<hcFormButton>())
        {
          case hcFormButton.tbarGridEdit:
            vrResult = dlDetail.DetailEdit();
            break;
          case hcFormButton.hcGridPrompt:
            vrResult = dlDetail.CreateOrGetDetailPrompt();
            break;
          default:
            vrResult = ActionDataGrid(parCommand);
            break;
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "ActionDetail");
      }
      return vrResult;
    }
    internal bool FilterDetail(string parWhere, string parOrderBy)
    {
      var vrResult = false;
      try
      {
        // The "(Empty)" value skips the reload and keeps the current rows, while any other where
        // clause reloads the data with the given order.
        if (!"(Empty)".Equals(parWhere))
        {
          ndLandTable.ReloadData(parWhere, parOrderBy);
        }
        new DiceCommand(hcFormButton.hcPromptBack).SetFlat(this);
        if (RefreshDataSheet())
        {
          vrResult = CreateFlat();
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "FilterDetail");
      }
      return vrResult;
    }

    public DetailDataGrid(LandDataTable parTable) : base(parTable, hcFormViewMode.hcMedium)
    {
      InitAction(this, ActionDetail);
      Init();
    }
  }

  /// <summary>
  /// Main class to display Grid Data Form
  /// </summary>
  public class DiceDataGrid : z_SOLLALIX.Deprecated.DesktopResult
  {
    private const string Name = "DiceDataGrid";
    /// <summary>
    /// Wraps a bare button into a command, so callers can drive the grid without building one.
    /// </summary>
    public virtual bool ActionButton(hcFormButton parButton)
    {
      return ActionDataGrid(new DiceCommand(parButton));
    }
    public virtual bool ActionDataGrid(DiceCommand parCommand)
    {
      var vrResult = false;
      try
      {
        // Every command is stamped with this grid before it is dispatched.
        parCommand.SetFlat(this);
        switch (parCommand.ParseAction<hcFormButton>())
        {
          // A click on a grid row (FlatDataSheet.ActGridClick) comes as tbarGridEdit.
          case hcFormButton.tbarGridEdit:
          case hcFormButton.hcGridOpen:
          {
            var ndEdit = ndLandTable.CreateOrGetEdit();
            if (ndEdit.LoadRow())
            {
              vrResult = ndParent.SetFlat(ndEdit);
            }
            break;
          }
          case hcFormButton.hcGridPrompt:
          {
            var ndPrompt = ndLandTable.CreateOrGetPrompt();
            if (ndPrompt.PanelInput())
            {
              vrResult = ndParent.SetFlat(ndPrompt);
            }
            break;
          }
          case hcFormButton.hcPromptSearch:
          case hcFormButton.hcFindFilter:
          case hcFormButton.HideFilter:
          case hcFormButton.FilterSort:
          case hcFormButton.SortOnly:
          case hcFormButton.tbarGridRefresh:
            // Refresh runs only after the criteria apply, and it calls the base refresh directly,
            // so any override is bypassed.
            if (FilterAndSortCriteria(parCommand) && base.RefreshDataSheet())
            {
              vrResult = CreateFlat();
            }
            break;
          // Paging leaves the result false, even when the page move succeeds.
          case hcFormButton.hcPageNext:
            GridPageMove(1);
            break;
          case hcFormButton.hcPagePrev:
            GridPageMove(-1);
            break;
          default:
            vrResult = FilterAction(parCommand);
            break;
        }
      }
      catch (Exception ex)
      {
        ShowException(ex, Name, "ActionDataGrid");
      }
      return vrResult;
    }

    /// <summary>
    /// Defaults to the hcAuto view mode.
    /// </summary>
    public DiceDataGrid(LandDataTable parTable) : this(parTable, hcFormViewMode.hcAuto)
    {
    }
    public DiceDataGrid(LandDataTable parTable, hcFormViewMode parViewMode) : base("DataGrid", parTable, parViewMode)
    {
      InitAction(this, ActionDataGrid);
      Init();
    }
  }
}
