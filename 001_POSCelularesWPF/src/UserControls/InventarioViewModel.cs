/*
 * Runs the inventory page. The constructor points the injected collection view source at
 * ArticulosCollection and hands its view to the filter engine, which narrows it with named filters
 * ("TreeFilter" from the tree, "Search" from the search box). PrepareAsync must run first: it
 * loads every article from App.PriveNiaApi, attaches the root node, builds a Tipo > Nombre > Marca
 * tree, creates an empty Reabastecimiento and starts watching SelectedArticulos. Registering,
 * updating, stock checks and deletion go through the API and then reload or patch
 * ArticulosCollection, and the suggestion lists and in some paths the tree are rebuilt from it.
 * The Lock flags carry chosen fields from one saved article into the next, and the restocking
 * basket gathers scanned articles until it is saved and barcode labels are printed.
 */
using AutoMapper;
using CSharpFunctionalExtensions;
using FluentValidation;
using FluentValidation.Results;
using POSCelulares_WPF.API;
using POSCelulares_WPF.ContentDialogs;
using POSCelulares_WPF.Internal;
using POSCelulares_WPF.Models;
using POSCelulares_WPF.Printable;
using POSCelulares_WPF.Services;
using POSCelulares_WPF.Validators;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Controls;
using ToastNotifications.Messages;

namespace POSCelulares_WPF.UserControls
{
    public class InventarioViewModel : ViewModelBase
    {
        /// <summary>
        /// The one root node. It is created once, and CreateTree only replaces its children, so
        /// TreeInventario keeps the same object across refreshes. It is null when the parameterless
        /// constructor is used.
        /// </summary>
        private readonly SimpleTreeViewNode _treeViewNodeRoot;
        /// <summary>
        /// Holds the named predicates applied to the collection view. This class only uses the keys
        /// "TreeFilter" and "Search". It is null under the parameterless constructor, which is why
        /// BusquedaValue and InventarioCvs reach it through ?.
        /// </summary>
        private readonly IFilterEngine<Articulo> _filtros;
        private readonly IDialogMessagesService _dialogMessageService;

        /// <summary>
        /// FirstSelectedArticulo, IsSingleSelection and IsEditEnabled are computed from this
        /// collection and have no setters of their own. Once PrepareAsync has attached the handler,
        /// any change here raises notifications for all three.
        /// </summary>
        public ObservableCollection<Articulo> SelectedArticulos { get; } = new ObservableCollection<Articulo>();
        /// <summary>
        /// The first NuevoArticulo is built with false and the validator on. ResetNuevoArticulo
        /// later replaces it with new Articulo(true) and does not set IsValidatorActive.
        /// </summary>
        private Articulo _nuevoArticulo = new(false) { IsValidatorActive = true };
        private Reabastecimiento _nuevoReabastecimiento;
        private DataGridSelectionMode _articulosSelectionMode;
        private SimpleTreeViewNode _treeViewSelectedNode;
        private bool _isEditEnabled = true;
        private string _busquedaValue;
        private string _searchBoxPlaceholder = "Busca en inventario...";
        /// <summary>
        /// Nullable. SaveNuevoArticulo reads it with GetValueOrDefault, so null counts as "do not
        /// print".
        /// </summary>
        private bool? _nuevoImprimirBarcode = true;
        private bool _incluirPrecioBarcode = true;
        /// <summary>
        /// When one of these lock flags is set, SaveNuevoArticulo copies the matching field of the
        /// article it just saved into the fresh NuevoArticulo. If any flag is set,
        /// IsQuickCaptureActive becomes true.
        /// </summary>
        private bool _lockTipo;
        private bool _lockNombre;
        private bool _lockMarca;
        private bool _lockModelo;
        private bool _lockColor;
        private bool _lockPrecioCompra;
        private bool _lockPrecio;
        private bool _lockExistencias;
        private bool _lockExistenciasMin;
        private bool _lockProveedor;
        private bool _lockUbicacion;

        /// <summary>
        /// Suggestion lists for the capture form. RefreshSeleccionables rebuilds Tipos, Colores and
        /// Proveedores from presets and article values. FiltrarNombres, FiltrarMarcas and
        /// FiltrarModelos refill Nombres, Marcas and Modelos from the fields already entered in
        /// NuevoArticulo.
        /// </summary>
        public ObservableCollection<string> SeleccionableTipos { get; set; } = new();

        public ObservableCollection<string> SeleccionableNombres { get; set; } = new();

        public ObservableCollection<string> SeleccionableMarcas { get; set; } = new();

        public ObservableCollection<string> SeleccionableModelos { get; set; } = new();

        public ObservableCollection<string> SeleccionableColores { get; set; } = new();

        public ObservableCollection<string> SeleccionableProveedores { get; set; } = new();

        /// <summary>
        /// This is the source collection behind the view set up in the constructor.
        /// LoadArticulosCollection fills it with a single AddRange call rather than one Add per
        /// article.
        /// </summary>
        public RangeObservableCollection<Articulo> ArticulosCollection { get; set; } = new RangeObservableCollection<Articulo>();

        /// <summary>
        /// Holds only _treeViewNodeRoot, which SetTreeInventarioStructure adds.
        /// </summary>
        public ObservableCollection<SimpleTreeViewNode> TreeInventario { get; set; } = new();

        /// <summary>
        /// Leaves _treeViewNodeRoot, _filtros and _dialogMessageService null. Only members that
        /// cope with those being null can be used on an instance created this way.
        /// </summary>
        public InventarioViewModel() { }

        /// <summary>
        /// Sets up the data path. ArticulosCollection becomes the source of inventarioCvs, and the
        /// filter engine receives that source's view, so every filter added later acts on the view
        /// that InventarioCvs exposes.
        /// </summary>
        public InventarioViewModel(CollectionViewSourceService<Articulo> inventarioCvs, IFilterEngine<Articulo> filterEngine, IDialogMessagesService dialogMessageService)
        {
            _treeViewNodeRoot = new SimpleTreeViewNode(null, "INVENTARIO") { ShowChildrenCount = false };
            _filtros = filterEngine;
            _dialogMessageService = dialogMessageService;
            inventarioCvs.SourceCollection = ArticulosCollection;
            _filtros.CollectionView = inventarioCvs.View;
        }

        public Articulo NuevoArticulo
        {
            get => _nuevoArticulo;
            set => SetProperty(ref _nuevoArticulo, value);
        }

        public Reabastecimiento NuevoReabastecimiento
        {
            get => _nuevoReabastecimiento;
            set => SetProperty(ref _nuevoReabastecimiento, value);
        }

        public DataGridSelectionMode ArticulosSelectionMode
        {
            get => _articulosSelectionMode;
            set => SetProperty(ref _articulosSelectionMode, value);
        }

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        public Articulo FirstSelectedArticulo => SelectedArticulos.FirstOrDefault();

        public bool IsSingleSelection => SelectedArticulos.Count == 1;

        public SimpleTreeViewNode TreeViewSelectedNode
        {
            get => _treeViewSelectedNode;
            set => SetProperty(ref _treeViewSelectedNode, value);
        }

        public bool IsEditEnabled
        {
            // Reads false whenever nothing is selected, whatever value was last stored. The setter
            // only stores the flag.
            get => _isEditEnabled && FirstSelectedArticulo != null;
            set => SetProperty(ref _isEditEnabled, value);
        }

        public string BusquedaValue
        {
            get => _busquedaValue;
            set
            {
                SetProperty(ref _busquedaValue, value);
                // Clearing the text removes the Search filter at once. Typing text adds nothing,
                // because only PerformSearch applies the filter.
                if (_busquedaValue.NullOrWhitespace())
                {
                    _filtros?.Remove("Search", true);
                }
            }
        }

        public string SearchBoxPlaceholder
        {
            get => _searchBoxPlaceholder;
            set => SetProperty(ref _searchBoxPlaceholder, value);
        }

        public bool? NuevoImprimirBarcode
        {
            get => _nuevoImprimirBarcode;
            set => SetProperty(ref _nuevoImprimirBarcode, value);
        }

        public bool IncluirPrecioBarcode
        {
            get => _incluirPrecioBarcode;
            set => SetProperty(ref _incluirPrecioBarcode, value);
        }

        public bool LockTipo
        {
            get => _lockTipo;
            set => SetProperty(ref _lockTipo, value);
        }

        public bool LockNombre
        {
            get => _lockNombre;
            set => SetProperty(ref _lockNombre, value);
        }

        public bool LockMarca
        {
            get => _lockMarca;
            set => SetProperty(ref _lockMarca, value);
        }

        public bool LockModelo
        {
            get => _lockModelo;
            set => SetProperty(ref _lockModelo, value);
        }

        public bool LockColor
        {
            get => _lockColor;
            set => SetProperty(ref _lockColor, value);
        }

        public bool LockPrecioCompra
        {
            get => _lockPrecioCompra;
            set => SetProperty(ref _lockPrecioCompra, value);
        }

        public bool LockPrecio
        {
            get => _lockPrecio;
            set => SetProperty(ref _lockPrecio, value);
        }

        public bool LockExistencias
        {
            get => _lockExistencias;
            set => SetProperty(ref _lockExistencias, value);
        }

        public bool LockExistenciasMin
        {
            get => _lockExistenciasMin;
            set => SetProperty(ref _lockExistenciasMin, value);
        }

        public bool LockProveedor
        {
            get => _lockProveedor;
            set => SetProperty(ref _lockProveedor, value);
        }

        public bool LockUbicacion
        {
            get => _lockUbicacion;
            set => SetProperty(ref _lockUbicacion, value);
        }

        // For communication between view-models.
        public MainWindow MainWindow { get; set; }

        public override string DisplayName => "Inventario";

        public override string Glyph => "\uF158";

        /// <summary>
        /// Reads straight through to MainWindow, so MainWindow must be set before
        /// LoadArticulosCollection runs; SetPropertiesForCollectionItem looks up users here.
        /// </summary>
        public ObservableCollection<Usuario> Usuarios => MainWindow.UsuariosCollection;

        /// <summary>
        /// Null when there is no filter engine.
        /// </summary>
        public ICollectionView InventarioCvs => _filtros?.CollectionView;

        /// <summary>
        /// Checks if any of the locked fields is enabled.
        /// </summary>
        public bool IsQuickCaptureActive => LockTipo
            || LockNombre
            || LockMarca
            || LockModelo
            || LockColor
            || LockPrecio
            || LockPrecioCompra
            || LockExistencias
            || LockExistenciasMin
            || LockProveedor
            || LockUbicacion;

        /// <summary>
        /// Read from Login on every access. This class never raises a change notification for it.
        /// </summary>
        public bool IsCurrentUserAdmin => Login.IsCurrentUserAdmin;

        /// <summary>
        /// Each call adds the root node to TreeInventario again and attaches one more handler to
        /// SelectedArticulos.
        /// </summary>
        public async Task PrepareAsync()
        {
            // Must come before the tree and the lists are built, because CreateTree and
            // FillSeleccionableCollection do nothing while ArticulosCollection is empty.
            await LoadArticulosCollection();
            SetTreeInventarioStructure();
            RefreshNodes();
            CleanReabastecimientoActual();

            // Listen for changes to the selected collection.
            SelectedArticulos.CollectionChanged += SelectedArticulos_CollectionChanged;
        }

        private void SelectedArticulos_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Notify when properties that are affected change.
            RaisePropertyChanged(nameof(FirstSelectedArticulo));
            RaisePropertyChanged(nameof(IsSingleSelection));
            RaisePropertyChanged(nameof(IsEditEnabled));
        }

        private void SetTreeInventarioStructure()
        {
            TreeInventario.Add(_treeViewNodeRoot);
        }

        /// <summary>
        /// The collection is cleared before the API is awaited, so the view stays empty while the
        /// request runs, and it stays empty if GetAll throws. Every article gets its user link
        /// before AddRange, so items arrive complete. Every call replaces all instances, so article
        /// objects held from before are no longer in the collection afterwards.
        /// </summary>
        public async Task LoadArticulosCollection()
        {
            ArticulosCollection.Clear();

            var articulos = await App.PriveNiaApi.Inventario.GetAll();
            foreach (var articulo in articulos)
            {
                SetPropertiesForCollectionItem(articulo);
            }
            ArticulosCollection.AddRange(articulos);

            RefreshSeleccionables();
        }

        private void SetPropertiesForCollectionItem(Articulo a)
        {
            // SingleOrDefault gives null when no user in MainWindow.UsuariosCollection has that
            // id, and it throws if two users share the id.
            a.LastExistenciasCheckedBy = Usuarios.SingleOrDefault(x => x.Id == a.LastExistenciasCheckedById);
        }

        /// <summary>
        /// Tipos and Colores start from fixed presets. Proveedores starts empty, so it ends up
        /// holding only supplier values found on articles, below the "N/A" head entry. Nombres and
        /// Marcas are only cleared here; the Filtrar methods refill them.
        /// </summary>
        public void RefreshSeleccionables()
        {
            SeleccionableTipos.Clear();
            SeleccionableNombres.Clear();
            SeleccionableMarcas.Clear();
            SeleccionableColores.Clear();
            SeleccionableProveedores.Clear();

            SeleccionableTipos.Add("ACCESORIO");
            SeleccionableTipos.Add("REFACCIÓN");

            SeleccionableColores.Add("AMARILLO");
            SeleccionableColores.Add("AZUL");
            SeleccionableColores.Add("BLANCO");
            SeleccionableColores.Add("CAFÉ");
            SeleccionableColores.Add("DORADO");
            SeleccionableColores.Add("GRIS");
            SeleccionableColores.Add("MORADO");
            SeleccionableColores.Add("NARANJA");
            SeleccionableColores.Add("NEGRO");
            SeleccionableColores.Add("PLATA");
            SeleccionableColores.Add("ROJO");
            SeleccionableColores.Add("ROSA");
            SeleccionableColores.Add("VERDE");

            // overwrite is left false, so the presets added just above are merged with the article
            // values instead of being dropped. Tipos gets no head entry, Colores gets "GENÉRICO"
            // at the top and Proveedores gets "N/A".
            FillSeleccionableCollection(SeleccionableTipos, x => x.Tipo);
            FillSeleccionableCollection(SeleccionableColores, x => x.Color, false, "GENÉRICO");
            FillSeleccionableCollection(SeleccionableProveedores, x => x.Proveedor, false, "N/A");
        }

        /// <summary>
        /// Rebuilds the given collection in place, so anything bound to that instance sees the new
        /// entries without a new collection being assigned.
        /// </summary>
        public void FillSeleccionableCollection(ObservableCollection<string> seleccionableCollection, Func<Articulo, string> property, bool overwrite = false, string firstValue = null)
        {
            // This return comes before the overwrite step, so with no articles the list is not
            // cleared even when overwrite is true.
            if (ArticulosCollection.Count == 0)
            {
                return;
            }

            if (overwrite)
            {
                seleccionableCollection.Clear();
            }

            // Values from the articles are trimmed (a null value, such as an article with no
            // supplier, is skipped) and merged with the current entries, ignoring
            // case. The entry met first wins, so with article "azul" and preset "AZUL" the list
            // keeps "azul". firstValue is filtered out here and added back at the top, so it is
            // never duplicated and never sorted. With no articles the method returns early and the
            // preset entries are left as they are. ToList runs the query before the list is
            // cleared below, so the current entries are still there to merge.
            var sorted = ArticulosCollection
                .Select(property)
                .Select(x => x?.Trim())
                .Union(seleccionableCollection, StringComparer.OrdinalIgnoreCase)
                .Where(x => x != null && x != firstValue)
                .OrderBy(x => x)
                .ToList();

            seleccionableCollection.Clear();

            if (firstValue != null)
            {
                seleccionableCollection.Add(firstValue);
            }

            foreach (var item in sorted)
            {
                seleccionableCollection.Add(item);
            }
        }

        /// <summary>
        /// Wraps the single article in an array so both overloads share one validation and error
        /// path.
        /// </summary>
        public async Task<bool> UpdateArticulo(Articulo articulo)
        {
            return await UpdateArticulo(new Articulo[] { articulo });
        }

        /// <summary>
        /// The loop stops at the first article with errors and returns false before any API call,
        /// so a batch is either sent whole or not sent at all. On success the reload replaces every
        /// instance in ArticulosCollection, including those passed in.
        /// </summary>
        public async Task<bool> UpdateArticulo(IEnumerable<Articulo> articulos)
        {
            foreach (var articulo in articulos)
            {
                // This ensures all properties are validated on update.
                articulo.ValidateAllProperties();

                if (articulo.HasErrors)
                {
                    return false;
                }
            }

            try
            {
                await App.PriveNiaApi.Inventario.Update(articulos);
                await LoadArticulosCollection();
                return true;
            }
            catch (ApiException ex)
            {
                // On DB failures, changes must be canceled.
                foreach (var articulo in articulos)
                {
                    // CancelEdit runs on every article in the batch before the message is
                    // inspected. This happens in every branch, including the one that rethrows.
                    articulo.CancelEdit();
                }

                // A message ending in "(409)" is handled as an edit made from another device. The
                // user is told, and the collection is reloaded from the API.
                if (ex.Message?.EndsWith("(409)") ?? false)
                {
                    await _dialogMessageService.ShowErrorDialog("Conflicto al guardar", "No se guardaron los cambios porque este artículo fue editado desde otro dispositivo.");
                    await LoadArticulosCollection();
                    return false;
                }

                // A message of exactly "4" leads to the duplicate-article dialog. Unlike the
                // conflict case, nothing is reloaded.
                if (ex.Message == "4")
                {
                    await _dialogMessageService.ShowErrorDialog("No se guardaron los cambios", "Ya existe otro artículo con el mismo nombre, marca, modelo y color.\nSi no encuentras dicho artículo, intenta registrar uno nuevo con los cambios que quieres realizar.");
                    return false;
                }

                // Other ApiExceptions propagate after the CancelEdit calls. Exceptions of other
                // types are not caught here, so CancelEdit is not called for them.
                throw;
            }
        }
        
        /// <summary>
        /// The BusquedaValue setter and PerformSearch together apply the barcode as an ordinary
        /// Search filter. If the barcode is null or blank, the setter removes the Search filter and
        /// PerformSearch adds nothing.
        /// </summary>
        public void MostrarArticulo(POSCelulares_WPF.Models.Articulo articulo)
        {
            // Busca el artículo en el inventario usando el código de barras.
            _filtros.ClearAll(false);
            BusquedaValue = articulo.Barcode;
            PerformSearch();
        }

        /// <summary>
        /// Filtra los posibles nombres para impedir repeticiones casi idénticas, basados en un tipo de artículo en específico.
        /// </summary>
        public void FiltrarNombres()
        {
            // Tipo is matched ordinally ignoring case, and names are trimmed. Distinct runs after
            // the sort, so of "Funda" and "funda " in the same Tipo only one entry is listed.
            // While NuevoArticulo.Tipo is still null, string.Equals matches nothing and the list
            // stays empty.
            SeleccionableNombres.Clear();

            if (NuevoArticulo != null && ArticulosCollection.Any())
            {
                var elements = ArticulosCollection
                    .Where(x => x.Tipo.Equals(NuevoArticulo.Tipo, StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.Nombre.Trim())
                    .OrderBy(x => x)
                    .Distinct(StringComparer.CurrentCultureIgnoreCase);

                foreach (var item in elements)
                {
                    SeleccionableNombres.Add(item);
                }
            }
        }

        /// <summary>
        /// Filtra las posibles marcas para impedir repeticiones casi idénticas, basadas en un tipo y nombre de artículo en específico.
        /// </summary>
        public void FiltrarMarcas()
        {
            // Depends on NuevoArticulo.Nombre and Tipo, so it only gives results once both are
            // set. The stored Nombre is compared untrimmed, ignoring case under the current
            // culture.
            SeleccionableMarcas.Clear();

            if (NuevoArticulo != null && ArticulosCollection.Any())
            {
                var elements = ArticulosCollection
                    .Where(x => x.Nombre.Equals(NuevoArticulo.Nombre, StringComparison.CurrentCultureIgnoreCase)
                    && x.Tipo.Equals(NuevoArticulo.Tipo, StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.Marca.Trim())
                    .OrderBy(x => x)
                    .Distinct(StringComparer.CurrentCultureIgnoreCase);

                foreach (var item in elements)
                {
                    SeleccionableMarcas.Add(item);
                }
            }
        }

        /// <summary>
        /// Filtra los posibles modelos para impedir repeticiones casi idénticas, basados en un tipo, nombre y marca de artículo en específico.
        /// </summary>
        public void FiltrarModelos()
        {
            // Narrows by Nombre, Marca and Tipo together. If any of those is still null on
            // NuevoArticulo, nothing matches and the list stays empty.
            SeleccionableModelos.Clear();

            if (NuevoArticulo != null && ArticulosCollection.Any())
            {
                var elements = ArticulosCollection
                    .Where(x => x.Nombre.Equals(NuevoArticulo.Nombre, StringComparison.CurrentCultureIgnoreCase)
                    && x.Marca.Equals(NuevoArticulo.Marca, StringComparison.CurrentCultureIgnoreCase)
                    && x.Tipo.Equals(NuevoArticulo.Tipo, StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.Modelo.Trim())
                    .OrderBy(x => x)
                    .Distinct(StringComparer.CurrentCultureIgnoreCase);

                foreach (var item in elements)
                {
                    SeleccionableModelos.Add(item);
                }
            }
        }

        #region TreeView methods

        /// <summary>
        /// With an empty collection CreateTree returns early, so the previous children remain; the
        /// root is still expanded and selected.
        /// </summary>
        public void RefreshNodes()
        {
            // Recreate the first node and his children.
            CreateTree(_treeViewNodeRoot);
            _treeViewNodeRoot.IsExpanded = true;
            _treeViewNodeRoot.IsSelected = true;
        }

        /// <summary>
        /// Its only caller passes _treeViewNodeRoot, which is the node whose children are cleared
        /// below, so the clear and the adds act on the same node.
        /// </summary>
        private void CreateTree(SimpleTreeViewNode rootNode)
        {
            if (ArticulosCollection.Count == 0)
            {
                return;
            }

            // Borra toda la información de los nodos previos.
            _treeViewNodeRoot.Children.Clear();

            // Crear nodos de forma ascendente por tipo, los nodos ya existentes no serán duplicados
            var articulosTipos = ArticulosCollection
                .Select(x => x.Tipo)
                .Distinct(StringComparer.CurrentCultureIgnoreCase)
                .OrderBy(x => x);

            foreach (var tipo in articulosTipos)
            {
                // Types are deduplicated ignoring case, keeping the first spelling seen. The node
                // text is upper-cased, and Tag keeps that spelling. GetNodes matches ordinally
                // ignoring case, so articles typed "Accesorio" and "ACCESORIO" both go under one
                // "ACCESORIO" node.
                var node = new SimpleTreeViewNode(rootNode, tipo.ToUpper())
                {
                    Tag = tipo
                };

                GetNodes(node, tipo);
                rootNode.Children.Add(node);
            }
        }

        /// <summary>
        /// Builds two levels under a type node: one node per Nombre and, below each, one node per
        /// Marca. Nombre and Marca are compared with ==, so "Funda" and "funda" become separate
        /// nodes. ChildExists is checked before each add because parsedArticulos holds one entry
        /// per article, not per name.
        /// </summary>
        private void GetNodes(SimpleTreeViewNode nodo, string tipo)
        {
            if (ArticulosCollection.Count == 0)
            {
                return;
            }

            var parsedArticulos = ArticulosCollection
                .Where(x => x.Tipo.Equals(tipo, StringComparison.OrdinalIgnoreCase))
                .OrderBy(x => x.Nombre)
                .AsEnumerable();

            foreach (var articulo in parsedArticulos)
            {
                var nombre = articulo.Nombre;

                if (!nodo.ChildExists(nombre))
                {
                    var subnode = new SimpleTreeViewNode(nodo, nombre);

                    // parsedArticulos is a deferred query, so this inner loop scans
                    // ArticulosCollection again for each new name it meets.
                    foreach (var item in parsedArticulos.Where(x => x.Nombre == nombre).OrderBy(x => x.Marca))
                    {
                        var marca = item.Marca;

                        if (!subnode.ChildExists(marca))
                        {
                            var marcaNode = new SimpleTreeViewNode(subnode, marca) { ShowChildrenCount = false };
                            subnode.Children.Add(marcaNode);
                        }
                    }

                    nodo.Children.Add(subnode);
                }
            }
        }
        #endregion

        /// <summary>
        /// Setting BusquedaValue to empty goes through its setter, which removes the Search filter.
        /// With no node selected, nothing else changes and any earlier TreeFilter remains. Each
        /// lambda captures the node, so the filter keeps reading that node's texts. For example, a
        /// depth-2 node "Funda" under "ACCESORIO" keeps articles whose Tipo equals "ACCESORIO"
        /// ignoring case and whose Nombre is exactly "Funda". Any depth outside 1 to 4 takes the
        /// default branch.
        /// </summary>
        public void RefreshTreeFilter()
        {
            // Limpia los filtros anteriores para evitar efectos secundarios visuales.
            BusquedaValue = string.Empty;

            var node = TreeViewSelectedNode;

            if (node != null)
            {
                switch (node.DepthLevel)
                {
                    case 1:
                        _filtros.AddOrUpdate("TreeFilter", articulo => articulo.Tipo.Equals(node.Text, StringComparison.OrdinalIgnoreCase), true);
                        break;
                    case 2:
                        _filtros.AddOrUpdate("TreeFilter", articulo => articulo.Tipo.Equals(node.ParentNode.Text, StringComparison.OrdinalIgnoreCase) && articulo.Nombre == node.Text, true);
                        break;
                    case 3:
                        _filtros.AddOrUpdate("TreeFilter", articulo => articulo.Tipo.Equals(node.ParentNode.ParentNode.Text, StringComparison.OrdinalIgnoreCase) && articulo.Nombre == node.ParentNode.Text && articulo.Marca == node.Text, true);
                        break;
                    case 4:
                        _filtros.AddOrUpdate("TreeFilter", articulo => articulo.Tipo.Equals(node.ParentNode.ParentNode.ParentNode.Text, StringComparison.OrdinalIgnoreCase) && articulo.Nombre == node.ParentNode.ParentNode.Text && articulo.Marca == node.ParentNode.Text && articulo.Modelo == node.Text, true);
                        break;
                    default:
                        _filtros.ClearAll(true);
                        break;
                }
            }
        }

        /// <summary>
        /// Matches the trimmed text anywhere in the article's ToString, ignoring case under the
        /// current culture, so what can be found depends on Articulo.ToString. Blank text leaves
        /// the filters as they are.
        /// </summary>
        public void PerformSearch()
        {
            if (!BusquedaValue.NullOrWhitespace())
            {
                var search = BusquedaValue.Trim(); // This is useful for search hightlighting.
                _filtros.AddOrUpdate("Search", articulo => articulo.ToString().IndexOf(search, StringComparison.CurrentCultureIgnoreCase) >= 0, true);
            }
        }

        #region Nuevo methods

        /// <summary>
        /// Validates and registers a new article on the database if valid.
        /// </summary>
        /// <returns>True if the article was registered, false otherwise.</returns>
        public async Task<bool> SaveNuevoArticulo()
        {
            // Checks run in order: validation, then a duplicate test using Articulo.Equals against
            // every loaded article. If either fails, the user sees a dialog and nothing is sent.
            // If Insert throws, the exception propagates before printing or any reset.
            NuevoArticulo.ValidateAllProperties();

            if (NuevoArticulo.HasErrors)
            {
                await _dialogMessageService.ShowErrorDialog("Comprueba lo siguiente", NuevoArticulo.Errors.ValuesToString());
                return false;
            }

            // Check if this new article is a duplicate.
            if (ArticulosCollection.Any(x => x.Equals(NuevoArticulo)))
            {
                await _dialogMessageService.ShowErrorDialog("Artículo duplicado", "Ya existe el artículo que deseas registrar.");
                return false;
            }

            var imprimirBarcode = NuevoImprimirBarcode.GetValueOrDefault();
            // On success the clone is already in ArticulosCollection, so the tree and list
            // refreshes below include the new article without a reload.
            var snackbarMsg = await RegistrarArticulo(NuevoArticulo);
            
            if (imprimirBarcode)
            {
                // One label per unit in stock, so an Existencias of 5 prints 5 copies.
                ImprimirEtiquetaBarcode(NuevoArticulo, NuevoArticulo.Existencias, IncluirPrecioBarcode);
            }

            // Data will be reset for the next time user opens this page; therefore we need to save the parameters just before it happens.
            var lastNuevoArticulo = App.Mapper.Map<Articulo, Articulo>(NuevoArticulo);

            RefreshNodes();
            RefreshTreeFilter();
            RefreshSeleccionables();
            ResetNuevoArticulo();

            // After the reset, fields that are not locked keep the defaults from new
            // Articulo(true).
            if (IsQuickCaptureActive)
            {
                // This lets the user keep capturing similar articles.
                NuevoArticulo.Tipo = LockTipo ? lastNuevoArticulo.Tipo : NuevoArticulo.Tipo;
                NuevoArticulo.Nombre = LockNombre ? lastNuevoArticulo.Nombre : NuevoArticulo.Nombre;
                NuevoArticulo.Marca = LockMarca ? lastNuevoArticulo.Marca : NuevoArticulo.Marca;
                NuevoArticulo.Modelo = LockModelo ? lastNuevoArticulo.Modelo : NuevoArticulo.Modelo;
                NuevoArticulo.Color = LockColor ? lastNuevoArticulo.Color : NuevoArticulo.Color;
                NuevoArticulo.PrecioCompra = LockPrecioCompra ? lastNuevoArticulo.PrecioCompra : NuevoArticulo.PrecioCompra;
                NuevoArticulo.Precio = LockPrecio ? lastNuevoArticulo.Precio : NuevoArticulo.Precio;
                NuevoArticulo.Existencias = LockExistencias ? lastNuevoArticulo.Existencias : NuevoArticulo.Existencias;
                NuevoArticulo.ExistenciasMin = LockExistenciasMin ? lastNuevoArticulo.ExistenciasMin : NuevoArticulo.ExistenciasMin;
                NuevoArticulo.Proveedor = LockProveedor ? lastNuevoArticulo.Proveedor : NuevoArticulo.Proveedor;
                NuevoArticulo.Ubicacion = LockUbicacion ? lastNuevoArticulo.Ubicacion : NuevoArticulo.Ubicacion;
            }

            MainWindow.Notifier.ShowSuccess(snackbarMsg);

            return true;
        }

        /// <summary>
        /// Setting null first makes the binding see two distinct changes instead of one swap.
        /// </summary>
        public void ResetNuevoArticulo()
        {
            // Populate NuevoArticulo with default values.
            NuevoArticulo = null; // This is useful to prevent UI glitches caused by previous validation (e.g. showing invalid combobox).
            NuevoArticulo = new Articulo(true);
        }

        /// <summary>
        /// The string returned by Insert becomes the success notification shown by
        /// SaveNuevoArticulo. The clone is added to the collection only if Insert returns without
        /// throwing.
        /// </summary>
        private async Task<string> RegistrarArticulo(Articulo articulo)
        {
            var result = await App.PriveNiaApi.Inventario.Insert(articulo);
            AddArticuloToCollection(articulo);
            return result;
        }

        private void AddArticuloToCollection(Articulo articulo)
        {
            // This prevents the collection from noticing changes to nouveau that would crash the datagrid.
            var clone = App.Mapper.Map<Articulo, Articulo>(articulo);
            ArticulosCollection.Add(clone);
        }

        #endregion Nuevo methods

        #region Printing

        /// <summary>
        /// One EtiquetaBarcode is created and disposed per article, and each prints the same number
        /// of copies. The first article for which printing is disabled stops the loop and shows a
        /// single notice. The cast to short keeps the low 16 bits in the default unchecked context,
        /// so 40000 becomes -25536.
        /// </summary>
        public void ImprimirEtiquetaBarcode(IEnumerable<Articulo> articulos, int copies, bool includePrice)
        {
            foreach (var articulo in articulos)
            {
                using (var etiqueta = new EtiquetaBarcode(articulo, includePrice))
                {
                    if (etiqueta.IsPrintingEnabled())
                    {
                        etiqueta.Print((short)copies);
                    }
                    else
                    {
                        // Stop printing on subsequent articles.
                        MainWindow.Notifier.ShowInformation("La impresión de códigos de barra está deshabilitada.");
                        break;
                    }
                }
            }
        }

        public void ImprimirEtiquetaBarcode(Articulo articulo, int copies, bool includePrice)
        {
            ImprimirEtiquetaBarcode(new Articulo[] { articulo }, copies, includePrice);
        }

        /// <summary>
        /// Returns without printing when nothing is selected or the dialog is not closed with its
        /// primary button. The copy count chosen applies to each selected article.
        /// </summary>
        public async Task ImprimirSelectedArticuloBarcode()
        {
            if (SelectedArticulos.Count == 0)
            {
                return;
            }

            var dialog = new ImprimirBarcodeDialog();

            if (await dialog.ShowAsync() != ModernWpf.Controls.ContentDialogResult.Primary)
            {
                return;
            }

            var copies = dialog.Copies;

            ImprimirEtiquetaBarcode(SelectedArticulos, copies, dialog.IncluirPrecioBarcode);
        }

        #endregion Printing

        #region Commands

        /// <summary>
        /// Reloads and rebuilds the tree but does not reapply any tree or search filter.
        /// </summary>
        public async Task RefreshCollectionAndNodes()
        {
            await LoadArticulosCollection();
            RefreshNodes();
        }

        public async Task EliminarSelectedArticulo()
        {
            await EliminarArticulo(SelectedArticulos);
        }

        /// <summary>
        /// An empty sequence is rejected with ArgumentNullException, as null is.
        /// DoWithAuthorization receives three callbacks: the deletion, a check that shows the admin
        /// password dialog and returns its result, and a handler for a wrong password.
        /// </summary>
        private async Task EliminarArticulo(IEnumerable<Articulo> articulos)
        {
            if (articulos == null || articulos.Count() == 0)
            {
                throw new ArgumentNullException(nameof(articulos));
            }

            await Login.DoWithAuthorization(
                async () =>
                {
                    await App.PriveNiaApi.Inventario.Eliminar(articulos);

                    // Walking indexes downward means that if a removal also shrinks the passed
                    // sequence, the lower indexes still to be visited keep pointing at the same
                    // articles.
                    for (int i = articulos.Count() - 1; i >= 0; i--)
                    {
                        var articulo = articulos.ElementAt(i);
                        
                        ArticulosCollection.Remove(articulo);
                        MainWindow.Notifier.ShowSuccess($"{articulo} eliminado correctamente");
                    }

                    // The reload replaces the whole collection with what the API returns and
                    // rebuilds the tree.
                    await RefreshCollectionAndNodes();
                },
                async () =>
                {
                    return await _dialogMessageService.ShowAdminPasswordVerificationDialog(true);
                },
                () =>
                {
                    MainWindow.Notifier.ShowError("Acceso denegado: contraseña incorrecta.");
                });
        }

        /// <summary>
        /// Empty input throws just as null does. The result comes straight from UpdateArticulo, so
        /// it is true or false and never null here.
        /// </summary>
        public async Task<bool?> CheckExistenciasArticulo(IEnumerable<Articulo> articulos)
        {
            if (articulos == null || articulos.Count() == 0)
            {
                throw new ArgumentNullException(nameof(articulos));
            }

            // Set ownership to each article being checked.
            foreach (var articulo in articulos)
            {
                articulo.LastExistenciasCheck = DateTime.Now;
                // After the reload in UpdateArticulo, this reference is resolved again from
                // LastExistenciasCheckedById through Usuarios.
                articulo.LastExistenciasCheckedBy = Login.CurrentUser;
            }

            var okay = await UpdateArticulo(articulos);
            return okay;
        }

        /// <summary>
        /// Empty articles for next session.
        /// </summary>
        /// <returns>True if registration was canceled, false if user didn't confirm the action.</returns>
        public async Task<bool> CancelNuevoArticulo()
        {
            // Confirm action.
            if (!(await _dialogMessageService.ShowQuestionDialog("Cancelar registro", "¿Estás seguro que deseas cancelar el registro de este artículo?") ?? false))
            {
                return false;
            }

            RefreshTreeFilter();
            RefreshSeleccionables();
            ResetNuevoArticulo();
            return true;
        }

        /// <summary>
        /// A null article shows the not-found dialog, so callers can pass a barcode lookup result
        /// directly. Entries are matched by Barcode with an ordinal comparison. Scanning the same
        /// barcode three times gives one line with AddingQty 3.
        /// </summary>
        public async Task AddArticuloToReabastecimientoBasket(Articulo articulo)
        {
            if (articulo == null)
            {
                await _dialogMessageService.ShowErrorDialog("Artículo no encontrado", "No existe ningún artículo con el código de barras ingresado. Verifica que lo hayas escrito correctamente.");
                return;
            }

            var presentItem = NuevoReabastecimiento.Detalles.Where(x => x.Articulo.Barcode.Equals(articulo.Barcode, StringComparison.Ordinal)).FirstOrDefault();

            if (presentItem != null)
            {
                // Count new entry on the match.
                presentItem.AddingQty++;
                return;
            }

            // Prevent a strange bug with the data grid rendering old values.
            var clonedArticulo = App.Mapper.Map<Articulo, Articulo>(articulo);

            // Register new entry on the basket.
            var item = new ReabastecimientoDetalle
            {
                Articulo = clonedArticulo,
                AddingQty = 1 // Inits as 1, user will be able to change it.
            };

            NuevoReabastecimiento.Detalles.Add(item);
        }

        /// <summary>
        /// A null result from Insert returns false without a message. After a successful insert the
        /// collection is reloaded, and labels are printed for each line marked PrintBarcode, with
        /// AddingQty copies each. Those labels use the clones taken at scan time, not the reloaded
        /// data. The basket is then replaced with an empty one.
        /// </summary>
        public async Task<bool> SaveNuevoReabastecimiento()
        {
            NuevoReabastecimiento.ValidateAllProperties();

            if (NuevoReabastecimiento.HasErrors)
            {
                await _dialogMessageService.ShowErrorDialog("Error", NuevoReabastecimiento.Errors.ValuesToString());
                return false;
            }

            Reabastecimiento finalResult = null;

            await MainWindow.DoWhileBusyAsync(async () =>
            {
                finalResult = await App.PriveNiaApi.Reabastecimiento.Insert(NuevoReabastecimiento);
            });
            
            if (finalResult != null)
            {
                await MainWindow.DoWhileBusyAsync(async () =>
                {
                    await LoadArticulosCollection();
                });

                foreach (var item in NuevoReabastecimiento.Detalles)
                {
                    if (item.PrintBarcode)
                    {
                        // Print barcodes for supplied stock.
                        ImprimirEtiquetaBarcode(item.Articulo, item.AddingQty, NuevoReabastecimiento.IncluirPrecioBarcode);
                    }
                }

                MainWindow.Notifier.ShowSuccess($"Reabastecimiento #{finalResult.Id} registrado");
                CleanReabastecimientoActual();
                return true;
            }
            else
            {
                return false;
            }
        }

        public async Task CancelReabastecimientoActual()
        {
            if (!(await _dialogMessageService.ShowQuestionDialog("Cancelar reabastecimiento", "¿Estás seguro que deseas cancelar este reabastecimiento?") ?? false))
            {
                return;
            }

            CleanReabastecimientoActual();
        }

        public void CleanReabastecimientoActual()
        {
            // The setting is read again every time a new basket is created. A missing or null
            // value means no receipt is required.
            NuevoReabastecimiento = new Reabastecimiento
            {
                IsComprobanteRequired = App.Current.TallerSettings.ReadBoolean("IsReabastecimientoRutaComprobanteRequired") ?? false
            };
        }

        /// <summary>
        /// Sends the whole selection with one URL. The collection is not reloaded afterwards, so
        /// loaded articles keep their previous values until the next load.
        /// </summary>
        public async Task UpdateImageUrlSelectedArticulo(string imageUrl)
        {
            if (SelectedArticulos.Count == 0)
            {
                return;
            }

            await MainWindow.DoWhileBusyAsync(async () =>
            {
                await App.PriveNiaApi.Inventario.UpdateImageUrl(SelectedArticulos, imageUrl);
            });
        }

        #endregion Commands
    }
}
