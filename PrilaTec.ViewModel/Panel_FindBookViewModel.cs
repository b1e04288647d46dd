/*
 * Find-book panel with a list view and a book detail view, both given a reference to this panel.
 * CurrentModel chooses which of them is current and starts as the list. A UserInfo message
 * rebuilds the list's headers and selects its default domain.
 */
using System;
using System.Windows;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using PrilaTec.Models;
using PrilaTec.Utility;
using PrilaTec.BLL;
using PrilaTec.Base;

namespace PrilaTec.ViewModel
{
    public class Panel_FindBookViewModel : ItemableViewModel
    {
        public Panel_FindBookViewModel()
        {
            Name = "找绘本";
            Icon = "pack://SiteOfOrigin:,,,/Resources/ico2.png";

            // Both children are built before _currentModel is assigned, so the list already exists
            // when it becomes current.
            ListModel = new FindBook_ListViewModel(this);
            BookDetail = new FindBook_BookDetailViewModel(this);

            // Assigns the field, not the property, so no change notification is raised during
            // construction.
            _currentModel = ListModel;

            
            Messenger.Default.Register<Object>(this, MessengeTokens.UserInfo, (obj) =>
            {
                ListModel.CreateHeaders();
                ListModel.SelectedDefaultDomain();
            });
        }

        #region Properties        
        /// <summary>
        /// A public field backing CurrentModel. A write to it directly bypasses
        /// RaisePropertyChanged.
        /// </summary>
        public ItemableViewModel _currentModel;
        public ItemableViewModel CurrentModel
        {
            get { return _currentModel; }
            set
            {
                _currentModel = value;
                RaisePropertyChanged(() => CurrentModel);
            }
        }
        public FindBook_ListViewModel ListModel { get; set; }
        public FindBook_BookDetailViewModel BookDetail { get; set; }
        
        /// <summary>
        /// Every set raises the change notification and sends HideSetting with an empty string,
        /// whatever the value.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);
                this.SendMsg<string>("", MessengeTokens.HideSetting);
            }
        }

        #endregion
    }
}
