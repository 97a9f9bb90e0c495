using System;
using System.Windows;
using System.Windows.Controls;
using Talmevel.Client.Recorder.ApiClient.RestObjects;

namespace Talmevel.Recorder
{
    /// <summary>
    /// A dropdown that shows the chosen upload folder and opens a tree of the folders that a
    /// meeting recording may go to: the signed-in user's sandbox folder and default folder.
    /// </summary>
    public partial class FolderPicker : UserControl
    {
        public static readonly DependencyProperty FolderIdProperty = DependencyProperty.Register(
            "FolderId", typeof(Guid), typeof(FolderPicker),
            new FrameworkPropertyMetadata(Guid.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The chosen folder's id.
        /// </summary>
        public Guid FolderId
        {
            get { return (Guid)GetValue(FolderIdProperty); }
            set { SetValue(FolderIdProperty, value); }
        }

        public static readonly DependencyProperty FolderNameProperty = DependencyProperty.Register(
            "FolderName", typeof(string), typeof(FolderPicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// The chosen folder's name, which the dropdown shows.
        /// </summary>
        public string FolderName
        {
            get { return (string)GetValue(FolderNameProperty); }
            set { SetValue(FolderNameProperty, value); }
        }

        public FolderPicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The tree of folders.
        /// </summary>
        public FolderTreeView TreeView
        {
            get { return m_treeView; }
        }

        /// <summary>
        /// An empty tree fills itself from the signed-in user's folders, each only where its id is
        /// not empty.
        /// </summary>
        private void DropDown_Opened(object sender, RoutedEventArgs e)
        {
            if (m_treeView.Items.Count == 0)
            {
                LoginManager loginManager = App.Instance.LoginManager;
                if (loginManager.SandboxFolderId != Guid.Empty)
                {
                    m_treeView.Items.Add(new Folder { Id = loginManager.SandboxFolderId, Name = loginManager.SandboxFolderName });
                }
                if (loginManager.DefaultFolderId != Guid.Empty)
                {
                    m_treeView.Items.Add(new Folder { Id = loginManager.DefaultFolderId, Name = loginManager.DefaultFolderName });
                }
            }
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            Folder folder = e.NewValue as Folder;
            if (folder != null)
            {
                FolderId = folder.Id;
                FolderName = folder.Name;
                m_dropDownButton.IsChecked = false;
            }
        }
    }

    /// <summary>
    /// The folder tree of the FolderPicker.
    /// </summary>
    public class FolderTreeView : TreeView
    {
        /// <summary>
        /// Removes every folder, so the tree fills itself again for the signed-in user.
        /// </summary>
        public void ClearItems()
        {
            Items.Clear();
        }
    }
}
