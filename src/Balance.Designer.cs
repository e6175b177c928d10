using System.CodeDom.Compiler;
using System.Configuration;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Nuclex.Balance {
  [CompilerGenerated]
  [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "8.0.0.0")]
  internal sealed class Balance : ApplicationSettingsBase {
    
    private static Balance defaultInstance = ((Balance)(ApplicationSettingsBase.Synchronized(new Balance())));
    
    public static Balance Default {
      get {
        return defaultInstance;
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("0.2")]
    public float BoxThickness {
      get {
        return ((float)this["BoxThickness"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("0.5")]
    public float WallHeight {
      get {
        return ((float)this["WallHeight"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("12")]
    public int BallRings {
      get {
        return ((int)this["BallRings"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("14")]
    public int BallSegments {
      get {
        return ((int)this["BallSegments"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("1")]
    public float TileSize {
      get {
        return ((float)this["TileSize"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("0.2")]
    public float WallThickness {
      get {
        return ((float)this["WallThickness"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("0.2")]
    public float FloorThickness {
      get {
        return ((float)this["FloorThickness"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("16")]
    public int KnobSegments {
      get {
        return ((int)this["KnobSegments"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("16")]
    public int HoleSegments {
      get {
        return ((int)this["HoleSegments"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("0.425")]
    public float HoleRadius {
      get {
        return ((float)this["HoleRadius"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("True")]
    public bool EnableShadows {
      get {
        return ((bool)this["EnableShadows"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("9")]
    public float MaxTiltAngle {
      get {
        return ((float)this["MaxTiltAngle"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("0.25")]
    public float BallRadius {
      get {
        return ((float)this["BallRadius"]);
      }
    }
    
    [ApplicationScopedSetting()]
    [DebuggerNonUserCode()]
    [DefaultSettingValue("0.074")]
    public float GoalRingThickness {
      get {
        return ((float)this["GoalRingThickness"]);
      }
    }
  }
}
