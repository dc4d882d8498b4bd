/*
 * Coordinates the contact import and export windows and describes the available import and export
 * handlers. Export, both Import overloads and ImportAdrBook first close the other kinds of window,
 * then either create their own form or restore the one already open. A FormClosed handler clears
 * the cached field so the next call builds a fresh form. The plugin lists are built on first
 * request and reused, and each plugin creates its handler object by reflection only when first
 * asked for it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.ImportExport.ImportAddressBook;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;


namespace Zenmevio.Client.Pc
{
    public class ImportExportManager : IImportExportManager
    {
        public ImportExportManager(IFrameworkWindow frameworkWin)
        {
            _frameworkWin = frameworkWin;
        }

        #region IImportExportManager 接口的实现

        /// <summary>
        /// The three form fields are the only record of which window is open; before reuse each is
        /// checked for both null and IsDisposed, and each is reset to null by its own FormClosed
        /// handler.
        /// </summary>
        readonly IFrameworkWindow _frameworkWin = null;
        List<ImportExportPlugin> _exportPlugins = null;
        List<ImportExportPlugin> _importPlugins = null;
        ImportForm _importForm = null;
        ImportAdrBookForm _importAdrBookForm = null;
        ExportForm _exportFrom = null;
        /// <summary>
        /// 导出联系人
        /// </summary>
        public void Export()
        {
            // Closing any open import or address-book window first leaves only the export window
            // on screen.
            if (_importForm != null && !_importForm.IsDisposed)
            {
                _importForm.Close();
            }

            if (_importAdrBookForm != null && !_importAdrBookForm.IsDisposed)
            {
                _importAdrBookForm.Close();
            }

            // With an empty contact list only an information message is shown and no export window
            // is created.
            if (((ContactList)_frameworkWin.AccountManager.CurrentUser.ContactList).Contacts.Count == 0)
            {
                _frameworkWin.UnifiedMessageBox.ShowInfo(_frameworkWin.MainWindow, "没有联系人可以导出!");
            }
            else
            {
                if (_exportFrom == null || _exportFrom.IsDisposed)
                {
                    _exportFrom = new ExportForm(_frameworkWin, this);
                    // Clearing the field when the form closes lets the next Export call create a
                    // new form instead of restoring a closed one.
                    _exportFrom.FormClosed += delegate
                    {
                        _exportFrom = null;
                    };
                    ControlHelper.ShowFormCenterOnParent(_exportFrom, _frameworkWin.MainWindow);
                }
                else
                {
                    // An export window that is already open is restored with the Win32 restore
                    // style, for example after being minimized, instead of a second one being
                    // opened.
                    NativeMethods.ShowWindow(_exportFrom.Handle, (int)NativeMethods.WindowShowStyle.Restore);
                }
            }
        }
        /// <summary>
        /// 导入联系人
        /// </summary>
        public void Import()
        {
            if (_exportFrom != null && !_exportFrom.IsDisposed)
            {
                _exportFrom.Close();
            }
            if (_importAdrBookForm != null && !_importAdrBookForm.IsDisposed)
            {
                _importAdrBookForm.Close();
            }

            // This overload passes the manager itself to the form, while the other overload passes
            // the contacts dictionary.
            if (_importForm == null || _importForm.IsDisposed)
            {
                _importForm = new ImportForm(_frameworkWin, this);
                _importForm.FormClosed += delegate
                {
                    _importForm = null;
                };
                ControlHelper.ShowFormCenterOnParent(_importForm, _frameworkWin.MainWindow);
            }
            else
            {
                NativeMethods.ShowWindow(_importForm.Handle, (int)NativeMethods.WindowShowStyle.Restore);
            }
        }
        
        /// <summary>
        /// 导入联系人
        /// </summary>
        public void Import(Dictionary<Contact, string> contacts)
        {
            // A null or empty dictionary returns before any window is closed or opened.
            if (contacts == null || contacts.Count == 0)
            {
                return;
            }
            if (_exportFrom != null && !_exportFrom.IsDisposed)
            {
                _exportFrom.Close();
            }
            if (_importAdrBookForm != null && !_importAdrBookForm.IsDisposed)
            {
                _importAdrBookForm.Close();
            }

            // The contacts reach the form only when a new one is created; if an import window is
            // already open it is just restored, and the dictionary passed here is not used.
            if (_importForm == null || _importForm.IsDisposed)
            {
                _importForm = new ImportForm(_frameworkWin, contacts);
                _importForm.FormClosed += delegate
                {
                    _importForm = null;
                };
                ControlHelper.ShowFormCenterOnParent(_importForm, _frameworkWin.MainWindow);
            }
            else
            {
                NativeMethods.ShowWindow(_importForm.Handle, (int)NativeMethods.WindowShowStyle.Restore);
            }
        }

        /// <summary>
        /// 导入手机通讯录联系人
        /// </summary>
        public void ImportAdrBook()
        {
            if (_exportFrom != null && !_exportFrom.IsDisposed)
            {
                _exportFrom.Close();
            }
            if (_importForm != null && !_importForm.IsDisposed)
            {
                _importForm.Close();
            }

            if (_importAdrBookForm == null || _importAdrBookForm.IsDisposed)
            {
                _importAdrBookForm = new ImportAdrBookForm(_frameworkWin, this);
                _importAdrBookForm.FormClosed += delegate
                {
                    _importAdrBookForm = null;
                };
                // Unlike the other windows, this one is shown through ShowDialogCenterOnParent.
                ControlHelper.ShowDialogCenterOnParent(_importAdrBookForm, _frameworkWin.MainWindow);
            }
            else
            {
                NativeMethods.ShowWindow(_importAdrBookForm.Handle, (int)NativeMethods.WindowShowStyle.Restore);
            }
        }
        #endregion

        #region Public Method
        /// <summary>
        /// 获取导出插件列表
        /// </summary>
        /// <returns></returns>
        public List<ImportExportPlugin> GetExportPlugins()
        {
            // Built once on the first call; later calls return the same list object, so any change
            // a caller makes to it persists.
            if (_exportPlugins == null)
            {
                _exportPlugins = new List<ImportExportPlugin>();
                ImportExportPlugin p = new ImportExportPlugin();
                p.Name = "导出为普通文本文件（.csv）";
                // TypeName is a full type name that ImportExportObject later looks up by
                // reflection; no AssemblyName is set, so the executing assembly is searched.
                p.TypeName = "Zenmevio.Client.Pc.ExportContactsToCVS";
                p.Description = ".csv";
                _exportPlugins.Add(p);

                p = new ImportExportPlugin();
                p.Name = string.Format("导出为{0}联系人文件（.fcl）", AppDictionary.ShortEnglishName);
                p.TypeName = "Zenmevio.Client.Pc.ExportContactsToXML";
                p.Description = string.Format(".fcl",AppDictionary.ShortEnglishName);
                _exportPlugins.Add(p);
            }
            return _exportPlugins;
        }

       /// <summary>
        /// 获取导入插件列表
        /// </summary>
        /// <returns></returns>
        public List<ImportExportPlugin> GetImportPlugins()
        {
            // Same one-time caching as the export list; the four import entries are added in a
            // fixed order, which the list keeps.
            if (_importPlugins == null)
            {
                _importPlugins = new List<ImportExportPlugin>();
                ImportExportPlugin p = new ImportExportPlugin();
                p.Name = "从CSV文件导入联系人";
                p.TypeName = "Zenmevio.Client.Pc.ImportContactsFromCSV";
                p.Description = "从包含有联系人信息的CSV文件中获取信息，并向对方发出添加好友的邀请。";
                _importPlugins.Add(p);

                p = new ImportExportPlugin();
                p.Name = string.Format("从{0}格式文件导入联系人", AppDictionary.ShortEnglishName);
                // The XML, vCard and Outlook entries name the importer classes whose Type
                // properties report FetionXml, Vcard and OutLook.
                p.TypeName = "Zenmevio.Client.Pc.ImportContactsFromXML";
                p.Description = string.Format("从包含有联系人详细信息的{0}格式文件中获取信息，并向对方发出添加好友的邀请。", AppDictionary.ShortEnglishName);
                _importPlugins.Add(p);

                p = new ImportExportPlugin();
                p.Name = "从Vcard文件导入联系人";
                p.TypeName = "Zenmevio.Client.Pc.ImportContactsFromVcard";
                p.Description = "从Vcard文件中获取信息，并向对方发出添加好友的邀请。";  

                _importPlugins.Add(p);

                p = new ImportExportPlugin();
                p.Name = "从Microsoft Office Outlook导入联系人";
                p.TypeName = "Zenmevio.Client.Pc.ImportContactsFromOutlook";
                p.Description = "从Outlook中读取含有手机号码的联系人信息，并向对方发出添加好友的邀请。";
                _importPlugins.Add(p);
            }
            return _importPlugins;
        }

        #endregion

        /// <summary>
        /// Describes one handler by display name, description, optional assembly name and type
        /// name, and creates the handler object on demand.
        /// </summary>
        public class ImportExportPlugin
        {
            string _name = null;
            string _type = null;
            string _description = null;
            string _assemblyName = null;
            object _importExportObject = null;

            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public string Description
            {
                get { return _description; }
                set { _description = value; }
            }

            public string AssemblyName
            {
                get { return _assemblyName; }
                set { _assemblyName = value; }
            }

            public string TypeName
            {
                get { return _type; }
                set { _type = value; }
            }

            /// <summary>
            /// Creates the handler on the first successful read and caches it. AssemblyName, when
            /// set, is loaded with Assembly.Load; otherwise the executing assembly is searched. If
            /// the type is not found, the property returns null and the lookup is repeated on the
            /// next read.
            /// </summary>
            public object ImportExportObject
            {
                get
                {
                    if (_importExportObject != null)
                    {
                        return _importExportObject;
                    }
                    if (_importExportObject == null)
                    {

                        System.Reflection.Assembly assem = null;
                        if (_assemblyName != null)
                        {
                            assem = System.Reflection.Assembly.Load(_assemblyName);
                        }
                        else
                        {
                            assem = System.Reflection.Assembly.GetExecutingAssembly();
                        }
                        if (assem != null)
                        {
                            Type type = assem.GetType(_type);
                            if (type != null)
                            {
                                // Activator.CreateInstance needs a parameterless constructor on
                                // the type; the result is typed as object, so callers cast it to
                                // the interface they expect.
                                _importExportObject = System.Activator.CreateInstance(type);
                            }
                        }
                    }
                    return _importExportObject;
                }
            }
        }
    }
}
