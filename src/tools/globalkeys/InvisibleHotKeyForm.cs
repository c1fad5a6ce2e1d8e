using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using sytazo.common;
using sytazo.gui.route;
using sytazo.tools.hotkey;
using sytazo.tools.logger;
using sytazo.tools.msgbox;

namespace sytazo.tools.globalkeys
{
    /// <summary>
    /// Hidden window receiving the global hot keys of sytaZo while a model is open:
    /// Ctrl+Alt+Shift+F = Find in all Diagrams, Ctrl+Alt+Shift+S = Sort elements (on the current context item)
    /// </summary>
    internal class InvisibleHotKeyForm : Form
    {
        /// <summary>
        /// Win32 message posted when a registered hot key is pressed.
        /// </summary>
        private const int WM_HOTKEY = 0x0312;

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool RegisterHotKey(IntPtr hWnd, int id, uint fsModifiers, uint vk);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool UnregisterHotKey(IntPtr hWnd, int id);

        private readonly EA.Repository _repository;
        /// <summary>
        /// Holds only the ids that registered, so Dispose unregisters just those.
        /// </summary>
        private readonly Dictionary<int, HotkeyHandler> _hotkeys = new Dictionary<int, HotkeyHandler>();

        public InvisibleHotKeyForm(EA.Repository repository)
        {
            _repository = repository;
            ShowInTaskbar = false;
            // each key on its own: one that is taken leaves the other one free to register
            foreach (var hotkey in new[] { Tuple.Create(1, Keys.F, (HotkeyHandler)FindInAllDiagrams), Tuple.Create(2, Keys.S, (HotkeyHandler)SortElements) })
            {
                try
                {
                    RegisterHotKey(hotkey.Item1, Modifiers.Ctrl | Modifiers.Alt | Modifiers.Shift, hotkey.Item2, hotkey.Item3);
                }
                catch (GlobalHotkeyException e)
                {
                    LoggerManager.Instance.WriteException(e);
                }
            }
        }

        /// <summary>
        /// Throws GlobalHotkeyException when the call fails or the key is already taken. The
        /// handler is stored only after registration succeeds.
        /// </summary>
        private void RegisterHotKey(int id, Modifiers modifiers, Keys key, HotkeyHandler handler)
        {
            bool registered;
            try
            {
                // Reading Handle creates the window if needed. The hot key is bound to this
                // window, and WM_HOTKEY is sent to its thread.
                registered = RegisterHotKey(Handle, id, (uint)modifiers, (uint)key);
            }
            catch (Exception e)
            {
                throw new GlobalHotkeyException("Cannot register the hot key " + modifiers + "+" + key, e);
            }
            if (!registered)
            {
                throw new GlobalHotkeyException("The hot key " + modifiers + "+" + key + " is already registered");
            }
            _hotkeys.Add(id, handler);
        }

        /// <summary>
        /// The handle is created so the form can receive messages, but it is never shown.
        /// </summary>
        protected override void SetVisibleCore(bool value)
        {
            if (!IsHandleCreated)
            {
                CreateHandle();
            }
            base.SetVisibleCore(false);
        }

        protected override void WndProc(ref Message m)
        {
            HotkeyHandler handler;
            // WParam carries the id given at registration.
            if (m.Msg == WM_HOTKEY && _hotkeys.TryGetValue(m.WParam.ToInt32(), out handler))
            {
                handler();
            }
            // Every message, hot key or not, still goes to the base handler.
            base.WndProc(ref m);
        }

        private void FindInAllDiagrams()
        {
            // Ignored while a sytaZo window is open.
            if (WindowLock.GetInstance().IsWindowOpened)
            {
                return;
            }
            try
            {
                // Only elements, packages and connectors are handled. A package is passed as its
                // element. Other context items do nothing.
                switch (_repository.GetContextItemType())
                {
                    case EA.ObjectType.otElement:
                        FormRouteManager.Instance.OpenForm(_repository, (EA.Element)_repository.GetContextObject(), SytaZoFeaturesMenu.FIND_IN_DIAG);
                        break;
                    case EA.ObjectType.otPackage:
                        FormRouteManager.Instance.OpenForm(_repository, ((EA.Package)_repository.GetContextObject()).Element, SytaZoFeaturesMenu.FIND_IN_DIAG);
                        break;
                    case EA.ObjectType.otConnector:
                        FormRouteManager.Instance.OpenForm(_repository, (EA.Connector)_repository.GetContextObject(), SytaZoFeaturesMenu.FIND_IN_DIAG);
                        break;
                }
            }
            catch (Exception e)
            {
                LoggerManager.Instance.WriteException(e);
                MsgBox.Instance.showExceptionMsgBox(e);
            }
        }

        private void SortElements()
        {
            if (WindowLock.GetInstance().IsWindowOpened)
            {
                return;
            }
            try
            {
                // A package is passed as is here. Connectors and other context items do nothing.
                switch (_repository.GetContextItemType())
                {
                    case EA.ObjectType.otElement:
                        FormRouteManager.Instance.OpenForm(_repository, (EA.Element)_repository.GetContextObject(), SytaZoFeaturesMenu.SORT_BY);
                        break;
                    case EA.ObjectType.otPackage:
                        FormRouteManager.Instance.OpenForm(_repository, (EA.Package)_repository.GetContextObject(), SytaZoFeaturesMenu.SORT_BY);
                        break;
                }
            }
            catch (Exception e)
            {
                LoggerManager.Instance.WriteException(e);
                MsgBox.Instance.showExceptionMsgBox(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Keys are unregistered before the base class destroys the window handle.
            foreach (int id in _hotkeys.Keys)
            {
                UnregisterHotKey(Handle, id);
            }
            _hotkeys.Clear();
            base.Dispose(disposing);
        }
    }
}
