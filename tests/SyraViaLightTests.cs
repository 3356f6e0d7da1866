/*
 * Checks how a SyraViaLight component drives the CSCSkin2 engine behind it, reading the engine's
 * fields through the pointer in the component's scSkin field. In an ordinary Container the engine
 * comes up decorating and unregistered, and it takes each new skin. Sited where DesignMode is
 * true, the component keeps the skin value but leaves the engine as constructed. After
 * Application.Run ends, decoration is off.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Reflection.Emit;
using System.Windows.Forms;
using NorbeRel;
using NUnit.Framework;

namespace SyraVia.Tests {
    public unsafe class SyraViaLightTests {
        // The engine that the component made, read from its field (Mono's FieldInfo.GetValue misreads pointers).
        private static CSCSkin2* Engine(SyraViaLight light) {
            // The dynamic method is owned by SyraViaLight and skips visibility checks, so its IL
            // may load the private scSkin pointer and hand it back as an IntPtr.
            DynamicMethod read = new DynamicMethod("Engine", typeof(IntPtr), new[] { typeof(SyraViaLight) }, typeof(SyraViaLight), true);
            ILGenerator il = read.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, typeof(SyraViaLight).GetField("scSkin", BindingFlags.NonPublic | BindingFlags.Instance));
            il.Emit(OpCodes.Ret);
            return (CSCSkin2*)(IntPtr)read.Invoke(null, new object[] { light });
        }

        /// <summary>
        /// A Container whose sites report DesignMode true and offer no services, so a component
        /// built with it as container sees itself in design mode.
        /// </summary>
        private class DesignSurface : Container {
            private class DesignSite : ISite {
                public IComponent Component { get; set; }
                public IContainer Container { get; set; }
                public bool DesignMode { get { return true; } }
                public string Name { get; set; }
                public object GetService(Type serviceType) { return null; }
            }

            protected override ISite CreateSite(IComponent component, string name) {
                return new DesignSite { Component = component, Container = this, Name = name };
            }
        }

        [Test]
        public void SkinAProgram() {
            using (Container components = new Container()) {
                SyraViaLight light = new SyraViaLight(components);
                CSCSkin2* engine = Engine(light);
                // The stub refuses every licence key, so registration stays 0, while decoration is
                // already on right after construction.
                Assert.AreEqual(0, engine->m_bRegistered);
                Assert.AreEqual(1, engine->m_bDecorate);

                light.Skin = Skinset.Elegant;
                Assert.AreEqual(Skinset.Elegant, engine->m_SkinId);
                Assert.AreEqual(Skinset.Elegant, light.Skin);
            }
        }

        [Test]
        public void ComponentOnDesignSurfaceLeavesEngineAlone() {
            using (DesignSurface surface = new DesignSurface()) {
                SyraViaLight light = new SyraViaLight(surface);
                light.Skin = Skinset.Exact;
                Assert.AreEqual(Skinset.Exact, light.Skin);
                Assert.AreEqual(0, Engine(light)->m_bDecorate);
                Assert.AreEqual(Skinset.None, Engine(light)->m_SkinId);
            }
        }

        [Test]
        public void ApplicationExitTakesSkinOff() {
            using (SyraViaLight light = new SyraViaLight()) {
                light.Skin = Skinset.Zolder;
                using (Form form = new Form()) {
                    // Closing the form once it is shown makes Application.Run return at once, so
                    // the check after it sees the state left when the program exits.
                    form.Shown += delegate { form.Close(); };
                    Application.Run(form);
                }
                Assert.AreEqual(0, Engine(light)->m_bDecorate);
            }
        }
    }
}
