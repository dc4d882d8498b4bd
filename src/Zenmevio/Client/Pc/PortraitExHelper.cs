/*
 * Two static helpers act on a contact's portrait image. One lets the user save the image to a file
 * chosen in a save dialog, and the other adopts it as the current user's own portrait. Adopting it
 * can first store a JPEG copy in the user's portrait folder and record that file in the
 * conversation settings, then it starts an asynchronous upload. Failures go to the client log, and
 * portrait-setting failures are also shown to the user in a message box.
 */
namespace Zenmevio.Client.Pc
{
    using WelreTia;
    using Zenmevio.Client.Utils;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Resources;
    using System.Windows.Forms;

    internal class PortraitExHelper
    {
        public static void SaveContactPortrait(SaveFileDialog saveFileDialog, Contact contact, IWin32Window wnd)
        {
            try
            {
                // Does nothing when there is no contact or no portrait; exceptions, including
                // those from the dialog or the save, are logged rather than propagated.
                if ((contact != null) && ((contact.PersonalInfo.Portrait != null)))
                {
                    Image portrait = contact.PersonalInfo.Portrait;
                    saveFileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                    saveFileDialog.Filter = string.Format("*.{0}|*.{0}", "jpg");
                    saveFileDialog.FileName = "未命名";
                    if (saveFileDialog.ShowDialog(wnd) == DialogResult.OK)
                    {
                        portrait.Save(saveFileDialog.FileName);
                    }
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
        }

        public static void UseContactPortrait(User user, Contact contact, IFrameworkWindow ifwnd, IWin32Window owner)
        {
            if ((contact != null) && ((contact.PersonalInfo.Portrait != null)))
            {
                try
                {
                    AsyncBizOperation operation;
                    // Works on a clone, so the saved file and the upload use their own copy of the
                    // contact's image.
                    Image portraitOrg = (Image)contact.PersonalInfo.Portrait.Clone();
                    if (user.Configuration.UserSetting.SaveMyInfo)
                    {
                        if (!Directory.Exists(user.PersistentManager.BaseDirForMyUsedPortrait))
                        {
                            Directory.CreateDirectory(user.PersistentManager.BaseDirForMyUsedPortrait);
                        }
                        // The contact id is appended directly to the folder path to form the base
                        // file name.
                        string path = user.PersistentManager.BaseDirForMyUsedPortrait + contact.Uri.Id;
                        string fileName = path + ".dat";
                        if (File.Exists(fileName))
                        {
                            // Picks the first free name by adding a counter: if 42.dat and
                            // 42-1.dat both exist, the result is 42-2.dat.
                            for (int i = 1; File.Exists(fileName); i++)
                            {
                                fileName = path + "-" + i + ".dat";
                            }
                        }
                        try
                        {
                            portraitOrg.Save(fileName, Zenmevio.Utils.ImageHelper.GetImageCodecInfo(ImageFormat.Jpeg), Zenmevio.Utils.ImageHelper.JpegParms());                            
                        }
                        catch (Exception exception)
                        {                            
                            // Removes any partly written file, then returns so that no upload
                            // starts after a failed save.
                            if (File.Exists(fileName))
                            {
                                File.Delete(fileName);
                            }

                            ifwnd.UnifiedMessageBox.ShowInfo(owner, "设置头像失败。");

                            string t = string.Format("设置头像失败,联系人头像CRC为{0}", contact.PersonalInfo.PortraitCrc);
                            ClientLogger.WriteException(t, exception);                            
                            return;
                        }
                        // Stored as "1," followed by the full path of the saved file.
                        user.Configuration.UserSetting.ConversationSetting.CurrentPortraitFileInfo = string.Format("{0},{1}", 1, fileName);
                    }

                    operation = new AsyncBizOperation();
                    // Upload errors arrive through this event and only show the message box; they
                    // are not logged here.
                    operation.ZenmevioError += delegate(object s, ZenmevioErrorEventArgs ex)
                    {
                        ifwnd.UnifiedMessageBox.ShowInfo(owner, "设置头像失败。");
                    };
                    user.PortraitDownloader.AsyncUploadPortrait(portraitOrg, operation);
                }
                catch (Exception z)
                {
                    ClientLogger.WriteException(z);
                }
            }
        }

    }
}
