/*
 * Defines the selectable skins and a designer component that stores the chosen skin. Outside
 * design mode it also initializes decoration, applies skin changes and tears decoration down when
 * the application exits. DesignMode checks stop designer-hosted instances from running those
 * steps.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.ComTypes;
using System.Windows.Forms;

namespace NorbeRel {
    public enum Skinset : uint {
        Zolder_st = 0x8,
        Exact_st = 0x7,
        Elegant_st = 0x6,
        Black_Pearl_st = 0x5,
        Zolder = 0x4,
        Exact = 0x3,
        Elegant = 0x2,
        Black_Pearl = 0x1,
        None = 0
    }

    [ToolboxBitmap(typeof(SyraViaLight))]
    public unsafe partial class SyraViaLight : Component {
        private CSCSkin2* scSkin;
        private Skinset m_SkinId;

        private static int Init() {
            return 0;
        }

        private static int Terminate() {
            return 0;
        }

        private void OnApplicationExit(object sender, EventArgs e) {
            DeInitDecoration();
        }

        private void InitLimitedComponent() {
            if (DesignMode)
                return;

            // Each call adds another ApplicationExit handler, so DeInitDecoration runs once per
            // call at shutdown.
            Application.ApplicationExit += new EventHandler(OnApplicationExit);
            string m = "";
            InitLicenKeys(m, m, m, m);
            InitDecoration(true);
        }

        [Description("The skin to be applied")]
        [DefaultValue(0)]
        [Category("SyraVia")]
        public Skinset Skin {
            get {
                return m_SkinId;
            }
            set {
                // The value is stored before the DesignMode check, so design-time assignments are
                // kept but not applied.
                m_SkinId = value;

                if (DesignMode)
                    return;

                ChengeSkinForLimitedComponent(m_SkinId);
            }
        }

        public static readonly Hashtable SCWndToSCNWMap = new Hashtable();
    }
}
