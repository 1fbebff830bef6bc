/*
 * Presents sign-in state to the view: the signed-in flag, the Graph user, a SignalR hub
 * connection, the group list and the selected group, with sign-in and sign-out commands.
 */
using GalaSoft.MvvmLight.CommandWpf;

using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Graph;

using SoldeNia.Core.Features.MAPI;

using SymeBex.Interfaces;

using System;
using System.Collections.ObjectModel;

namespace DravaFen.Features.MSAL
{
    public class SignInVM : GalaSoft.MvvmLight.ObservableObject
    {
        private readonly MAPIService service;
        private readonly IDispatcher dispatcher;
        private readonly SignInService signInService;

        private RelayCommand? signInCmd;
        private RelayCommand? signOutCmd;
        private bool isSignedIn;
        /// <summary>
        /// Each group is a pair of strings; SelectedGroup exposes it read-only, so it changes only
        /// inside this class.
        /// </summary>
        private Tuple<string, string> selectedGroup;
        private User user;

        public HubConnection Hub { get; }
        public bool IsSignedIn => isSignedIn;

        public ObservableCollection<Tuple<string, string>> Groups { get; } = new ObservableCollection<Tuple<string, string>>();
        public RelayCommand SignOutCmd { get; }
        public User User => user;
        public RelayCommand SignInCmd { get; }
        public Tuple<string, string> SelectedGroup => selectedGroup;
    }
}
