/*
 * Runs page navigation for a view-model UI: one current page plus a stack of earlier pages, with
 * each lifecycle step (create, navigate to, navigate from, destroy) awaited in a fixed order.
 * Navigate, Push, both GoBack overloads, InitialNavigate and DeinitializeAsync do their work
 * through the injected dispatcher and wait on a one-slot semaphore, so transitions run one at a
 * time, except a Navigate with fromTvVideo set, which skips the semaphore. Popups created while a
 * page is current are recorded against that page and disposed when the page is destroyed. A child
 * controller built from a parent shares the parent's dispatcher, design-mode flag, popup
 * collection and notification collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace UIFoundation.Navigation
{
    public sealed class Controller : BindableBase, IPageController, IBaseController, IDisposable
    {
        #region fields

        /// <summary>
        /// The page on screen; written through CurrentVM so that the change goes through
        /// SetProperty.
        /// </summary>
        private NavigationAwareViewModel currentVM;
        private IPageController parent;
        /// <summary>
        /// Seconds a toast stays in NotificationsCollection before its timer removes it.
        /// </summary>
        private const int TostDefaultTimeout = 2;
        /// <summary>
        /// One-slot lock around every page transition; each path that waits on it releases it in a
        /// finally block, and Dispose disposes it.
        /// </summary>
        private SemaphoreSlim mutex = new SemaphoreSlim(1);
        /// <summary>
        /// Pages left by Navigate without ignoreBackStack, or added by Push; the top entry is the
        /// page GoBack() returns to.
        /// </summary>
        private readonly Stack<NavigationAwareViewModel> backStack = new Stack<NavigationAwareViewModel>();
        /// <summary>
        /// Maps a page to the popups created while it was current, so that destroying the page also
        /// disposes its popups.
        /// </summary>
        private Dictionary<NavigationAwareViewModel, List<PopupWrapper>> viewModelPopupRelations = new Dictionary<NavigationAwareViewModel, List<PopupWrapper>>();
        /// <summary>
        /// In a child controller this field is replaced by the parent's collection, so popups from
        /// both appear in one place.
        /// </summary>
        private ObservableCollection<PopupViewModel> popupsCollection = new ObservableCollection<PopupViewModel>();
        private ObservableCollection<TostMessage> notificationsCollection = new ObservableCollection<TostMessage>();
        private readonly bool internalIsDesignMode;
        private readonly IDispatcher internalDispatcher;
        private bool isDisposed;
        #endregion

        #region constructors

        /// <summary>
        /// Root constructor. The task from InitialNavigate is not awaited, so the constructor can
        /// return before the start-up page has finished OnCreateAsync and OnNavigateToAsync;
        /// IsDataLoaded on that page turns true once it has.
        /// </summary>
        public Controller(PageViewModel startUpViewModel, IDispatcher dispatcher, bool isDesignMode)
        {
            internalIsDesignMode = isDesignMode;
            internalDispatcher = dispatcher;
            InitialNavigate(startUpViewModel);
        }

        /// <summary>
        /// Child constructor: reuses the parent's dispatcher, design-mode flag, toast and popup
        /// collections, but keeps its own back stack, lock and popup relations.
        /// </summary>
        public Controller(PageViewModel startUpViewModel, IPageController controller)
        {
            internalIsDesignMode = controller.IsDesignMode;
            internalDispatcher = controller.Dispatcher;
            NotificationsCollection = controller.NotificationsCollection;
            popupsCollection = controller.PopupsCollection;
            parent = controller;

            InitialNavigate(startUpViewModel);
        }

        #endregion

        #region properties

        public NavigationAwareViewModel CurrentVM
        {
            get => currentVM;
            protected set => SetProperty(ref currentVM, value);
        }

        /// <summary>
        /// The popup collection. For internal purposes only. It should be accessed via PopupController for each CurrentVM separately.
        /// </summary>
        public ObservableCollection<PopupViewModel> PopupsCollection => popupsCollection;

        public bool IsDesignMode => internalIsDesignMode;

        /// <summary>
        /// When false, GoBack() leaves the current page in place and changes nothing.
        /// </summary>
        public bool CanGoBack => backStack.Count > 0;

        public IDispatcher Dispatcher => internalDispatcher;

        public bool IsDisposed
        {
            get => isDisposed;
            private set => isDisposed = value;
        }

        public IPageController Parent => parent;

        public ObservableCollection<TostMessage> NotificationsCollection
        {
            get => notificationsCollection;
            private set => SetProperty(ref notificationsCollection, value);
        }

        #endregion

        #region methods

        /// <summary>
        /// The current page gets OnNavigateFromAsync and is then either destroyed (ignoreBackStack)
        /// or pushed; the target is then created and shown, or, for multimedia, an earlier
        /// multimedia page is reused. Any exception raised inside the dispatcher work is written to
        /// debug output and swallowed, so the returned task still completes normally.
        /// </summary>
        public async Task Navigate(PageViewModel viewModel, bool ignoreBackStack = false, bool fromTvVideo = false, NavigationAwareViewModel.TypeViewModel typevm = NavigationAwareViewModel.TypeViewModel.none)
        {
            if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));

            try
            {
                Debug.WriteLine(" Controller: Navigate started");

                await internalDispatcher.Invoke(async () =>
                {

                    // Skipping the wait here is matched by skipping the release in the finally
                    // block, which keeps the semaphore count balanced.
                    if (!fromTvVideo)
                        await mutex.WaitAsync();

                    NavigationAwareViewModel currentViewModel = CurrentVM;

                    // For a tvvideoVm target the top entry is popped and destroyed if it is
                    // multimedia; an entry of any other type is removed from the stack without
                    // OnDestroyAsync.
                    if (typevm == NavigationAwareViewModel.TypeViewModel.tvvideoVm && backStack.Count() > 0)
                    {
                        //Recupero l'ultimo elemento della BackStack per mantenere lo storico multimediale
                        NavigationAwareViewModel itemVM = backStack.Pop();

                        //Controllo  se l'elemento è di tipo multimediale, in questro caso distrugo l'istanza
                        if (itemVM.Typevm == NavigationAwareViewModel.TypeViewModel.multimedia)
                        {
                            DisposeViewModelRelations(itemVM);
                            await itemVM.OnDestroyAsync();
                        }
                    }

                    if (currentViewModel != null)
                    {
                        currentViewModel.IsDataLoaded = false;
                        await currentViewModel.OnNavigateFromAsync();

                        //se la form deve essere distrutta, viene rimossa invece di finire nella BackStack
                        if (ignoreBackStack)
                        {
                            DisposeViewModelRelations(currentViewModel);
                            await currentViewModel.OnDestroyAsync();
                        }
                        else
                            backStack.Push(currentViewModel);
                    }

                    // When the target is multimedia and the top back-stack entry is a multimedia
                    // screen, that entry is popped and reused in place of the passed viewModel. The
                    // reused instance gets no OnCreateAsync, only OnNavigateToAsync.
                    var countBackStack = backStack.Take(1).Count(v => (v.Typevm == NavigationAwareViewModel.TypeViewModel.multimedia));
                    //Se la prima operazione è stata da multimediale a multimediale, allora recupero l'ultimo elemento multimediale
                    if (countBackStack > 0 && typevm == NavigationAwareViewModel.TypeViewModel.multimedia)
                    {
                        // Example: the current page M is multimedia and the target is multimedia
                        // with ignoreBackStack false; M is pushed above, found on top here,
                        // popped, and stays the current page, while the passed viewModel only gets
                        // IsDataLoaded set to false.
                        var item = backStack.Pop();
                        viewModel.IsDataLoaded = false;
                        // The cast assumes the reused entry is a PageViewModel; an
                        // InvalidCastException would end up in the catch below.
                        viewModel = (PageViewModel)item;
                        CurrentVM = viewModel;
                        PageViewModel.SetController(viewModel, this);
                    }
                    else
                    {
                        viewModel.IsDataLoaded = false;
                        // Storing the type lets later navigations test Typevm on this page once it
                        // is on the back stack.
                        viewModel.Typevm = typevm;
                        PageViewModel.SetController(viewModel, this);
                        CurrentVM = viewModel;
                        // OnCreateAsync runs after CurrentVM is set, so the new page is already
                        // current while it initialises.
                        await viewModel.OnCreateAsync();
                    }

                    await viewModel.OnNavigateToAsync();

                    // Set only after OnNavigateToAsync has finished, so a true value means the
                    // page is fully loaded.
                    viewModel.IsDataLoaded = true;
                });
                Debug.WriteLine("Controller: Navigate end");
            }
            catch (Exception ex)
            {
                Debug.WriteLine("**********************************************************************************************");
                Debug.WriteLine(ex);
            }
            finally
            {
                if (!fromTvVideo)
                    mutex.Release();
            }
        }

        public async Task Deinitialize()
        {
            // Runs DeinitializeAsync through the dispatcher and waits for it to finish.
            await internalDispatcher.Invoke(DeinitializeAsync);
        }

        /// <summary>
        /// Adds vm below the current page without showing it: it gets OnCreateAsync now, and a
        /// later GoBack shows it with OnNavigateToAsync only. Unlike Navigate, exceptions here
        /// reach the caller.
        /// </summary>
        public async Task Push(PageViewModel vm)
        {
            if (vm == null) throw new ArgumentNullException(nameof(vm));

            try
            {
                await internalDispatcher.Invoke(async () =>
                {
                    await mutex.WaitAsync();
                    PageViewModel.SetController(vm, this);

                    await vm.OnCreateAsync();

                    backStack.Push(vm);
                });
            }
            finally
            {
                mutex.Release();
            }
        }

        public async Task GoBack()
        {
            // Runs GoBackAsync through the dispatcher; with an empty back stack nothing changes.
            await internalDispatcher.Invoke(GoBackAsync);
        }

        /// <summary>
        /// Goes back to the nearest back-stack entry of vmType, destroying the current screen and
        /// every entry above the target. Returns false when vmType is already the current screen or
        /// is not on the back stack.
        /// </summary>
        public async Task<bool> GoBack(Type vmType)
        {
            // The main window is set to size to its content and made non-resizable before the
            // dispatcher work starts, whether or not a matching page is found.
            System.Windows.Application.Current.MainWindow.SizeToContent = SizeToContent.WidthAndHeight;
            System.Windows.Application.Current.MainWindow.ResizeMode = ResizeMode.NoResize;

            return await internalDispatcher.Invoke(async () =>
            {
                await mutex.WaitAsync();

                try
                {
                    Debug.WriteLine("Controller: GoBack(Type) started");

                    if (vmType == CurrentVM.GetType())
                        return false;

                    // Matches the exact runtime type, so an entry of a subclass of vmType is not
                    // counted.
                    int count = backStack.Count(v => v.GetType() == vmType);

                    if (count > 0)
                    {
                        NavigationAwareViewModel currentViewModel = CurrentVM;

                        if (currentViewModel != null)
                        {
                            await currentViewModel.OnNavigateFromAsync();

                            DisposeViewModelRelations(currentViewModel);
                            await currentViewModel.OnDestroyAsync();
                        }

                        // The loop ends because the count above is at least one. Example: stack
                        // from top [C, B, A] with vmType A: C and B are destroyed, then A is
                        // popped below and shown.
                        while (backStack.Peek().GetType() != vmType)
                        {
                            var vmToDestroy = backStack.Pop();
                            DisposeViewModelRelations(vmToDestroy);
                            await vmToDestroy.OnDestroyAsync();
                        }

                        // The target keeps its state from before; it gets OnNavigateToAsync but no
                        // OnCreateAsync.
                        var vm = backStack.Pop();
                        vm.IsDataLoaded = false;
                        CurrentVM = vm;
                        await vm.OnNavigateToAsync();
                        vm.IsDataLoaded = true;

                        Debug.WriteLine("Controller: GoBack(Type) end success");

                        return true;
                    }
                    else
                    {
                        Debug.WriteLine("Controller: GoBack(Type) end failed");
                        return false;
                    }
                }
                finally
                {
                    mutex.Release();
                }
            }, DispatcherPriority.Background);
        }

        /// <summary>
        /// Tears down every page: the current one gets OnNavigateFromAsync and OnDestroyAsync, then
        /// each back-stack entry is destroyed from top to bottom, and its popups are disposed as
        /// well. Errors are logged and swallowed.
        /// </summary>
        private async Task DeinitializeAsync()
        {
            try
            {
                await mutex.WaitAsync();

                Debug.WriteLine("Controller: Dispose");


                if (CurrentVM != null)
                {
                    // A TaskCanceledException from the current page is caught here, so the back
                    // stack below is still torn down.
                    try
                    {
                        await CurrentVM.OnNavigateFromAsync();
                        await currentVM.OnDestroyAsync();

                        // Popups of the current page are disposed after its OnDestroyAsync here,
                        // whereas the other paths dispose popups before OnDestroyAsync.
                        DisposeViewModelRelations(CurrentVM);
                    }
                    catch (TaskCanceledException tce)
                    {
                        Debug.WriteLine("Controller dispose: TaskCanceledException has been thrown: {0}", tce.ToString());
                    }
                }
                CurrentVM = null;

                while (backStack.Count > 0)
                {
                    var vmToDestroy = backStack.Pop();
                    DisposeViewModelRelations(vmToDestroy);
                    await vmToDestroy.OnDestroyAsync();
                }
                Debug.WriteLine("Controller: Dispose end");
            }
            catch (Exception ex)
            {
                Debug.WriteLine("**********************************************************************************************");
                Debug.WriteLine(ex);
            }
            finally
            {
                mutex.Release();

                // Set in the finally block, so IsDisposed becomes true even when teardown threw.
                IsDisposed = true;
            }
        }

        /// <summary>
        /// Builds a popup over the shared popup collection and gives its view model a
        /// PopupController. Unless ignoreRelationWithCurrentVM is set, the popup is tied to the
        /// current page and disposed when that page is destroyed; otherwise this controller never
        /// disposes it.
        /// </summary>
        public PopupWrapper CreatePopup(PopupViewModel vm, bool ignoreRelationWithCurrentVM = false)
        {
            return Dispatcher.Invoke(() =>
            {
                var popup = new PopupWrapper(popupsCollection, vm);

                PopupViewModel.SetController(vm, new PopupController(this, popup));

                if (!ignoreRelationWithCurrentVM) AddViewModelPopupRelation(CurrentVM, popup);

                return popup;
            });
        }

        /// <summary>
        /// Adds a toast, keeps at most three by dropping the oldest, and starts a one-shot timer
        /// per message that removes it after TostDefaultTimeout seconds.
        /// </summary>
        public void ShowMessage(string message)
        {
            Dispatcher.Invoke(() =>
            {
                var msg = new TostMessage(message);
                NotificationsCollection.Add(msg);
                if (NotificationsCollection.Count > 3)
                {
                    // Example: with three toasts shown, a fourth is added, the count reaches 4 and
                    // the oldest, at index 0, is removed.
                    NotificationsCollection.Remove(NotificationsCollection[0]);
                }
                var timer = new DispatcherTimer();
                timer.Interval = TimeSpan.FromSeconds(TostDefaultTimeout);
                timer.Tick += (s, e) =>
                {
                    // Stopping the timer on its first tick makes it fire once.
                    timer.Stop();
                    // The message may already have been trimmed as the oldest, so it is removed
                    // only if still present.
                    if (NotificationsCollection.Contains(msg))
                        NotificationsCollection.Remove(msg);
                };
                timer.Start();
            });
        }
        #endregion

        #region methods

        /// <summary>
        /// Shows the start-up page with no current page to leave: sets the controller, makes it
        /// current, then runs OnCreateAsync and OnNavigateToAsync. Errors are logged and swallowed,
        /// and the lock is released in finally.
        /// </summary>
        private async Task InitialNavigate(PageViewModel viewModel)
        {
            if (viewModel == null) throw new ArgumentNullException(nameof(viewModel));
            try
            {
                Debug.WriteLine(" InitialNavigate: Navigate started");

                await internalDispatcher.Invoke(async () =>
                {
                    await mutex.WaitAsync();

                    viewModel.IsDataLoaded = false;
                    PageViewModel.SetController(viewModel, this);
                    CurrentVM = viewModel;
                    await viewModel.OnCreateAsync();

                    await viewModel.OnNavigateToAsync();

                    viewModel.IsDataLoaded = true;
                });
                Debug.WriteLine("InitialNavigate: Navigate end");

            }
            catch (Exception ex)
            {
                Debug.WriteLine("**********************************************************************************************");
                Debug.WriteLine(ex);
            }
            finally
            {
                mutex.Release();
            }
        }

        /// <summary>
        /// Appends to the page's popup list, creating the list the first time that page gets a
        /// popup.
        /// </summary>
        private void AddViewModelPopupRelation(NavigationAwareViewModel vm, PopupWrapper popup)
        {
            if (viewModelPopupRelations.ContainsKey(vm))
            {
                viewModelPopupRelations[vm].Add(popup);
            }
            else
            {
                var popups = new List<PopupWrapper> { popup };
                viewModelPopupRelations.Add(vm, popups);
            }
        }

        /// <summary>
        /// Disposes every popup tied to vm and drops the entry; a page with no popups is left as
        /// is.
        /// </summary>
        private void DisposeViewModelRelations(NavigationAwareViewModel vm)
        {
            if (viewModelPopupRelations.ContainsKey(vm))
            {
                foreach (var pop in viewModelPopupRelations[vm])
                {
                    pop.Dispose();
                }

                viewModelPopupRelations.Remove(vm);
            }
        }

        /// <summary>
        /// Only disposes the lock; destroying pages is done by Deinitialize.
        /// </summary>
        public void Dispose()
        {
            mutex.Dispose();
        }
        #endregion

        #region IPageController
        /// <summary>
        /// Returns this instance as the IPageController.
        /// </summary>
        public IPageController GetController()
        {
            return this;
        }
        #endregion


        /// <summary>
        /// Destroys the current page and its popups, then pops the previous page and shows it with
        /// OnNavigateToAsync only. With an empty back stack the current page is left untouched.
        /// </summary>
        private async Task GoBackAsync()
        {
            await mutex.WaitAsync();

            try
            {
                Debug.WriteLine("Controller: GoBack started");

                if (backStack.Count > 0)
                {
                    var currentViewModel = CurrentVM;

                    if (currentViewModel != null)
                    {
                        currentViewModel.IsDataLoaded = false;
                        await currentViewModel.OnNavigateFromAsync();

                        DisposeViewModelRelations(currentViewModel);
                        await currentViewModel.OnDestroyAsync();
                    }

                    // The popped page was created earlier, so only OnNavigateToAsync runs;
                    // IsDataLoaded turns true once it completes.
                    var vm = backStack.Pop();
                    vm.IsDataLoaded = false;

                    CurrentVM = vm;
                    await vm.OnNavigateToAsync();

                    vm.IsDataLoaded = true;
                }

                Debug.WriteLine("Controller: GoBack end");
            }
            finally
            {
                mutex.Release();
            }
        }
    }
}
