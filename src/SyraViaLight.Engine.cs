/*
 * Owns one native CSCSkin2 object per component. Each constructor allocates sizeof(CSCSkin2)
 * bytes, constructs the object in place and keeps the pointer in scSkin. The private methods pass
 * that pointer and their arguments on to CSCSkin2, and Dispose frees it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace NorbeRel {
    public unsafe partial class SyraViaLight {
        public SyraViaLight() {
            scSkin = CSCSkin2.Construct((CSCSkin2*)Module1.AllocateMemory((uint)sizeof(CSCSkin2)));
            InitLimitedComponent();
        }

        public SyraViaLight(IContainer container) {
            container.Add(this);
            scSkin = CSCSkin2.Construct((CSCSkin2*)Module1.AllocateMemory((uint)sizeof(CSCSkin2)));
            InitLimitedComponent();
        }

        private void InitLicenKeys(string user, string company, string email, string key) {
            CSCSkin2.InitLicenKeys(scSkin, user, company, email, key);
        }

        private void InitDecoration(bool bDecorate) {
            CSCSkin2.InitDecoration(scSkin, bDecorate);
        }

        private void DeInitDecoration() {
            CSCSkin2.DeInitDecoration(scSkin);
        }

        private void ChengeSkinForLimitedComponent(Skinset skin) {
            CSCSkin2.ChangeSkin(scSkin, skin);
        }

        protected override void Dispose(bool disposing) {
            // Setting scSkin to null afterwards makes a repeated Dispose skip both the unsubscribe
            // and the delete.
            if (scSkin != null) {
                Application.ApplicationExit -= new EventHandler(OnApplicationExit);
                Module1.delete(scSkin);
                scSkin = null;
            }
            // Base disposal runs last, after the native object is released.
            base.Dispose(disposing);
        }
    }
}
