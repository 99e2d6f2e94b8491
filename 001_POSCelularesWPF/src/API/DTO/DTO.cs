/*
 * Plain data-transfer classes that the endpoint clients send to and read from the HTTP API. Most
 * implement an interface from MivoRio.POSCelulares.Common.DTO, and the DTOs themselves hold only
 * properties. Where an interface exposes a collection of interface types, the class maps its own
 * concrete collection onto it. IEnumerable properties are returned directly because IEnumerable<T>
 * is covariant, while IList properties go through InterfaceListView, which wraps the concrete list
 * without copying it. TalleresEndpoint reads a TallerDTO with its nested collections and settings,
 * and sends TallerSettingDTO lists and BinaryFileDTO uploads.
 */
using System;
using System.Collections.Generic;
using MivoRio.Persistence.Common.Enums.dbo;

namespace POSCelulares_WPF.API.DTO
{
    /// <summary>
    /// Nearly every field is nullable, so a payload may carry only some of them; Id and
    /// ConcurrencyStamp are value types and keep their default when the payload omits them.
    /// </summary>
    public class ArticuloDTO : MivoRio.POSCelulares.Common.DTO.IArticuloDTO
    {
        public long Id { get; set; }
        public string? Barcode { get; set; }
        public string? Nombre { get; set; }
        public string? Marca { get; set; }
        public string? Modelo { get; set; }
        public decimal? Precio { get; set; }
        public decimal? PrecioCompra { get; set; }
        public int? Existencias { get; set; }
        public int? ExistenciasMin { get; set; }
        public string? ImageUrl { get; set; }
        public DateTimeOffset? LastExistenciasCheck { get; set; }
        public string? LastExistenciasCheckedById { get; set; }
        public string? TipoArticulo { get; set; }
        public string? Color { get; set; }
        public string? Proveedor { get; set; }
        public string? Ubicacion { get; set; }
        public Estatus? Estatus { get; set; }
        public string? ResponseMessage { get; set; }
        /// <summary>
        /// The same kind of Guid stamp comes back, paired with a Barcode, in
        /// ArticuloPatchResponseDTO.
        /// </summary>
        public Guid ConcurrencyStamp { get; set; }
    }

    /// <summary>
    /// Pairs one ImageUrl with a whole collection of barcodes rather than one URL per article.
    /// </summary>
    public class ArticuloImageUrlPatchDTO : MivoRio.POSCelulares.Common.DTO.IArticuloImageUrlPatchDTO
    {
        public IEnumerable<string>? Barcodes { get; set; }
        public string? ImageUrl { get; set; }
    }

    public class ArticuloPatchResponseDTO : MivoRio.POSCelulares.Common.DTO.IArticuloPatchResponseDTO
    {
        /// <summary>
        /// Non-nullable string that no constructor sets, so it stays null until it is assigned or
        /// deserialized.
        /// </summary>
        public string Barcode { get; set; }
        public Guid ConcurrencyStamp { get; set; }
    }

    /// <summary>
    /// Wrapper for raw file bytes; the logo and coupon uploads in TalleresEndpoint set only RawData
    /// and leave FileName null.
    /// </summary>
    public class BinaryFileDTO
    {
        public string? FileName { get; set; }
        public byte[]? RawData { get; set; }
    }

    public class CategoriaSalidaDTO : MivoRio.POSCelulares.Common.DTO.ICategoriaSalidaDTO
    {
        public int Id { get; set; }
        public string? Descripcion { get; set; }
        public long? TallerId { get; set; }
        /// <summary>
        /// Unlike ArticuloDTO and ClienteDTO, Estatus here is not nullable, so it always holds an
        /// enum value, the enum's default when none was set.
        /// </summary>
        public Estatus Estatus { get; set; }
    }

    public class ChangeCredentialsDTO
    {
        public string? Username { get; set; }
        public string? Password { get; set; }
        /// <summary>
        /// Carries the current Password together with NewPassword for the same Username.
        /// </summary>
        public string? NewPassword { get; set; }
    }

    public class ClienteDTO : MivoRio.POSCelulares.Common.DTO.IClienteTallerDTO
    {
        public long Id { get; set; }
        /// <summary>
        /// Two separate identifiers: the long Id and the nullable int IdCliente;
        /// MovimientoCreditoDTO refers to a client by an int IdCliente.
        /// </summary>
        public int? IdCliente { get; set; }
        public string? Nombre { get; set; }
        public string? Telefono { get; set; }
        public string? NombreTaller { get; set; }
        public string? DireccionTaller { get; set; }
        public bool? TieneCredito { get; set; }
        public string? Email { get; set; }
        public bool? TieneBeneficios { get; set; }
        public double? PorcentajeBeneficioBitacora { get; set; }
        public double? PorcentajeBeneficioCarrito { get; set; }
        public decimal? SaldoDisponible { get; set; }
        public bool? EliminarSaldo { get; set; }
        /// <summary>
        /// FechaAlta is the only non-nullable date in this class, so it always has a value, the
        /// default one when the sender omits it.
        /// </summary>
        public DateTimeOffset FechaAlta { get; set; }
        public DateTimeOffset? FechaAdquisicionBeneficios { get; set; }
        public DateTimeOffset? FechaExpiracionBeneficios { get; set; }
        public Estatus? Estatus { get; set; }
    }
    
    /// <summary>
    /// TalleresEndpoint.CheckAdminPassword fills only Username and Password, leaving DeviceId null
    /// and IatUnixTimestamp at 0.
    /// </summary>
    public class CredentialsDTO
    {
        public string? Username { get; set; }
        public string? Password { get; set; }
        public string? DeviceId { get; set; }
        public long IatUnixTimestamp { get; set; }
    }

    public class CuponDTO : MivoRio.POSCelulares.Common.DTO.ICuponDTO
    {
        public int Id { get; set; }
        public string? Description { get; set; }
        public bool IsEnabled { get; set; }
        public bool HasImage { get; set; }
    }

    /// <summary>
    /// Wraps a sequence in a Collection property; the parameterless constructor leaves Collection
    /// null.
    /// </summary>
    public class DtoBulk<T>
    {
        public IEnumerable<T>? Collection { get; set; }
        
        public DtoBulk() { }

        /// <summary>
        /// Stores the sequence reference as given without enumerating it, so a lazy query runs only
        /// when Collection is enumerated later, and again on each enumeration.
        /// </summary>
        public DtoBulk(IEnumerable<T> ts)
        {
            Collection = ts;
        }
    }

    /// <summary>
    /// Has no parameterless constructor, so both values must be supplied on creation; either may
    /// still be null or default.
    /// </summary>
    public class DtoPair<T1,T2>
    {
        public T1 Dto1 { get; set; }
        public T2 Dto2 { get; set; }

        public DtoPair(T1 dto1, T2 dto2)
        {
            Dto1 = dto1;
            Dto2 = dto2;
        }
    }
    
    /// <summary>
    /// No property is initialized, so To, Subject, Message and Attachments are null and IsHtml is
    /// false until they are set.
    /// </summary>
    public class EmailDTO
    {
        public IEnumerable<string> To { get; set; }

        public string Subject { get; set; }

        public string Message { get; set; }

        public bool IsHtml { get; set; }
        
        public ICollection<BinaryFileDTO> Attachments { get; set; }
    }

    public class EntradaDetalleDTO : MivoRio.POSCelulares.Common.DTO.IEntradaDetalleDTO
    {
        public long Id { get; set; }
        public string? BarcodeArticulo { get; set; }
        public int? CantArticulo { get; set; }
        public decimal? PrecioUni { get; set; }
        public string? Tag { get; set; }
        public int? FolioFolioBitacora { get; set; }
        public string? Nota { get; set; }
        public long? ClienteTallerId { get; set; }
        public string? Descripcion { get; set; }
        /// <summary>
        /// Beneficio and CostoUni are non-nullable decimals that default to 0, unlike the nullable
        /// PrecioUni and CantArticulo.
        /// </summary>
        public decimal Beneficio { get; set; }
        public decimal CostoUni { get; set; }
    }

    public class EntradaDTO : MivoRio.POSCelulares.Common.DTO.IEntradaDTO
    {
        public long Id { get; set; }
        public DateTimeOffset? FechaHora { get; set; }
        public string? Descripcion { get; set; }
        public decimal? Subtotal { get; set; }
        public decimal? Descuento { get; set; }
        public decimal? Pagado { get; set; }
        public decimal? Beneficio { get; set; }
        public ModoPago? ModoPago { get; set; }
        public string? UsuarioId { get; set; }
        public long? ClienteTallerId { get; set; }
        public string? Nota { get; set; }
        /// <summary>
        /// Not initialized here, so it stays null until a list is assigned.
        /// </summary>
        public List<EntradaDetalleDTO> Detalles { get; set; }
        public bool IsPrivate { get; set; }
        
        /// <summary>
        /// Explicit interface view of Detalles: a live view over the same list, so lines read,
        /// added or removed through the interface are those of Detalles. Null while Detalles is null.
        /// </summary>
        IList<MivoRio.POSCelulares.Common.DTO.IEntradaDetalleDTO> MivoRio.POSCelulares.Common.DTO.IEntradaDTO.Detalles => InterfaceListView<MivoRio.POSCelulares.Common.DTO.IEntradaDetalleDTO, EntradaDetalleDTO>.Of(Detalles);
    }

    public class EtiquetaDTO : MivoRio.POSCelulares.Common.DTO.IEtiquetaDTO
    {
        public int Id { get; set; }
        public DateTimeOffset? Fecha { get; set; }
        public long? TallerId { get; set; }
        public string? UsuarioId { get; set; }
        public int? Folio { get; set; }
        public string? ContenidoJson { get; set; }
    }

    public class FolioBitacoraDTO : MivoRio.POSCelulares.Common.DTO.IFolioBitacoraDTO
    {
        public int Folio { get; set; }
        public DateTimeOffset FechaHora { get; set; }
        public string? Tipo { get; set; }
        public string? Marca { get; set; }
        public string? Modelo { get; set; }
        public string? Servicio { get; set; }
        public string? Color { get; set; }
        public string? IMEI { get; set; }
        public string? SN { get; set; }
        public long? TecnicoId { get; set; }
        public decimal? Precio { get; set; }
        public decimal? Anticipo { get; set; }
        public string? NombreCliente { get; set; }
        public string? TelCliente { get; set; }
        public string? TelCliente2 { get; set; }
        public bool? Enciende { get; set; }
        public bool? Bateria { get; set; }
        public bool? Tapa { get; set; }
        public bool? Mojado { get; set; }
        public bool? Chip { get; set; }
        public bool? Cargador { get; set; }
        public bool? Arranca { get; set; }
        public bool? EquipoAbierto { get; set; }
        public bool? MemoriaSD { get; set; }
        public bool? Respaldar { get; set; }
        public bool? Golpes { get; set; }
        public bool? PantallaDanada { get; set; }
        public bool? RequiereRefaccion { get; set; }
        public string? Contrasena { get; set; }
        public string? Observaciones { get; set; }
        public string? NotasInternas { get; set; }
        public string? RecibidoPorId { get; set; }
        public string? EntregadoPorId { get; set; }
        public DateTimeOffset? FechaEntregado { get; set; }
        public string? ComprobanteIngresoUrl { get; set; }
        public string? ComprobanteEgresoUrl { get; set; }
        public int? IdCliente { get; set; }
        public string? EmailClienteTaller { get; set; }
        public Estatus? Estatus { get; set; }
        /// <summary>
        /// Separate from the nullable Anticipo above; this one is a non-nullable decimal that
        /// defaults to 0.
        /// </summary>
        public decimal PagoAnticipo { get; set; }
        public string? ResponseMessage { get; set; }
        public long? TallerId { get; set; }
        public Guid ConcurrencyStamp { get; set; }
        public string? ComprobanteFirmadoUrl { get; set; }
        public string? AltId { get; set; }
    }

    /// <summary>
    /// Carries only the stamp, the same Guid field that FolioBitacoraDTO holds.
    /// </summary>
    public class FolioBitacoraPatchResponseDTO
    {
        public Guid ConcurrencyStamp { get; set; }
    }

    public class HistorialCambioDTO
    {
        public DateTimeOffset FechaHora { get; set; }
        public string? Descripcion { get; set; }
    }

    public class MovimientoCreditoDTO
    {
        public long Id { get; set; }
        public DateTimeOffset FechaHora { get; set; }
        public string? Descripcion { get; set; }
        public decimal Cantidad { get; set; }
        public int IdCliente { get; set; }
        public long? EntradaId { get; set; }
        public string? Usuario { get; set; }
    }

    public class NotaDTO : MivoRio.POSCelulares.Common.DTO.INotaDTO
    {
        public int Id { get; set; }
        public string? Texto { get; set; }
        public string? Color { get; set; }
        public string? UsuarioId { get; set; }
        public long? TallerId { get; set; }
        public DateTimeOffset? CreatedAt { get; set; }
        public DateTimeOffset? ModifiedAt { get; set; }
    }

    public class ReabastecimientoDTO : MivoRio.POSCelulares.Common.DTO.IReabastecimientoDTO
    {
        /// <summary>
        /// Unlike most ids in this file, this one is nullable and may be absent.
        /// </summary>
        public int? Id { get; set; }
        public DateTimeOffset? FechaHora { get; set; }
        public string? RutaComprobante { get; set; }
        public string? Notas { get; set; }
        public string? RegistradoPorId { get; set; }
        public decimal TotalCompra { get; set; }
        public bool SalidaAutomaticaEnabled { get; set; }
        /// <summary>
        /// May be null; the explicit interface property below returns this same reference, null
        /// included.
        /// </summary>
        public IEnumerable<ReabastecimientoDetalleDTO>? Detalles { get; set; }
        public Estatus Estatus { get; set; }
        
        /// <summary>
        /// A plain reference return is enough here because IEnumerable&lt;T&gt; is covariant, so no
        /// InterfaceListView wrapper is needed.
        /// </summary>
        IEnumerable<MivoRio.POSCelulares.Common.DTO.IReabastecimientoDetalleDTO> MivoRio.POSCelulares.Common.DTO.IReabastecimientoDTO.Detalles => Detalles;
    }

    public class ReabastecimientoDetalleDTO : MivoRio.POSCelulares.Common.DTO.IReabastecimientoDetalleDTO
    {
        public int? Id { get; set; }
        public int? ReabastecimientoCabeceraId { get; set; }
        public string? BarcodeArticulo { get; set; }
        public int? ExistenciasActuales { get; set; }
        public int? ExistenciasAgregadas { get; set; }
    }

    public class SalidaDTO : MivoRio.POSCelulares.Common.DTO.ISalidaDTO
    {
        public long Id { get; set; }
        public DateTimeOffset? FechaHora { get; set; }
        public string? Descripcion { get; set; }
        public decimal? Total { get; set; }
        public int? CategoriaId { get; set; }
        public string? ComprobanteUrl { get; set; }
        public string? UsuarioId { get; set; }
        public bool IsPrivate { get; set; }
        public int? ReabastecimientoId { get; set; }
    }

    public class TallerDTO : MivoRio.POSCelulares.Common.DTO.ITallerDTO
    {
        public int Id { get; set; }
        /// <summary>
        /// Raw logo bytes; TalleresEndpoint.UploadLogo sends logo bytes wrapped in a BinaryFileDTO
        /// instead.
        /// </summary>
        public byte[]? Logo { get; set; }
        public string? Nombre { get; set; }
        public string? HorarioApertura { get; set; }
        public string? HorarioCierre { get; set; }
        public string? LineaDireccion { get; set; }
        public string? CodigoPostal { get; set; }
        public string? Ciudad { get; set; }
        public string? EntidadFederativa { get; set; }
        public string? Pais { get; set; }
        public string? Telefono { get; set; }
        public string? Telefono2 { get; set; }
        public string? Email { get; set; }
        public string? Email2 { get; set; }
        /// <summary>
        /// Each licence and billing field comes twice: as a string name here and as a short Id
        /// below.
        /// </summary>
        public string? NivelLicencia { get; set; }
        public string? TipoLicencia { get; set; }
        public string? CicloFacturacion { get; set; }
        public short NivelLicenciaId { get; set; }
        public short TipoLicenciaId { get; set; }
        public short CicloFacturacionId { get; set; }
        public DateTime FechaExpiracion { get; set; }
        public IEnumerable<TallerSettingDTO>? Settings { get; set; }
        public TallerCollectionsDTO? Collections { get; set; }
        public bool EsMatriz { get; set; }
        public decimal Pago { get; set; }
        public long ClienteId { get; set; }
        
        /// <summary>
        /// A separate auto-property with its own backing field: a value set through ITallerDTO is
        /// not seen by the public DateTime FechaExpiracion, and the other way round.
        /// </summary>
        DateTimeOffset MivoRio.POSCelulares.Common.DTO.ITallerDTO.FechaExpiracion { get; set; }
        /// <summary>
        /// Returns the Settings reference itself, null included; IEnumerable covariance makes the
        /// conversion implicit.
        /// </summary>
        IEnumerable<MivoRio.POSCelulares.Common.DTO.ITallerSettingDTO>
            MivoRio.POSCelulares.Common.DTO.ITallerDTO.Settings => Settings;

        /// <summary>
        /// Returns the same Collections object, null included, typed as its interface.
        /// </summary>
        MivoRio.POSCelulares.Common.DTO.ITallerCollectionsDTO
            MivoRio.POSCelulares.Common.DTO.ITallerDTO.Collections => Collections;
    }
    
    public class TallerCollectionsDTO : MivoRio.POSCelulares.Common.DTO.ITallerCollectionsDTO
    {
        public IList<UsuarioDTO>? Usuarios { get; set; }
        public IList<TecnicoDTO>? Tecnicos { get; set; }

        /// <summary>
        /// Same live view as EntradaDTO.Detalles: the interface reads and edits the Usuarios list
        /// itself, and yields null when Usuarios is null.
        /// </summary>
        IList<MivoRio.POSCelulares.Common.DTO.IUsuarioDTO>
            MivoRio.POSCelulares.Common.DTO.ITallerCollectionsDTO.Usuarios => InterfaceListView<MivoRio.POSCelulares.Common.DTO.IUsuarioDTO, UsuarioDTO>.Of(Usuarios);

        /// <summary>
        /// Same as Usuarios: a live view over the Tecnicos list, and null when Tecnicos is null.
        /// </summary>
        IList<MivoRio.POSCelulares.Common.DTO.ITecnicoDTO>
            MivoRio.POSCelulares.Common.DTO.ITallerCollectionsDTO.Tecnicos => InterfaceListView<MivoRio.POSCelulares.Common.DTO.ITecnicoDTO, TecnicoDTO>.Of(Tecnicos);
    }

    /// <summary>
    /// One key/value setting: GetTallerInfo reads these from TallerDTO.Settings, and UpdateSettings
    /// builds one for each dictionary entry.
    /// </summary>
    public class TallerSettingDTO : MivoRio.POSCelulares.Common.DTO.ITallerSettingDTO
    {
        /// <summary>
        /// Non-nullable strings that are not initialized, so both are null until set.
        /// </summary>
        public string Clave { get; set; }
        public string Valor { get; set; }
    }

    /// <summary>
    /// A list of DTOs seen as a list of their interface. A cast cannot do this, because a
    /// List&lt;T&gt; is not an IList of T's interface; this view reads and edits the DTO's own list.
    /// </summary>
    internal sealed class InterfaceListView<TInterface, T> : IList<TInterface> where T : TInterface
    {
        /// <summary>
        /// The wrapped list itself; every member below reads or writes it, so the view holds no
        /// items of its own.
        /// </summary>
        private readonly IList<T> _list;
        /// <summary>
        /// Private, so views are created only through Of.
        /// </summary>
        private InterfaceListView(IList<T> list) => _list = list;
        /// <summary>
        /// Returns null for a null list rather than an empty view, so a missing list still shows as
        /// null through the interface.
        /// </summary>
        public static IList<TInterface> Of(IList<T> list) => list == null ? null : new InterfaceListView<TInterface, T>(list);

        /// <summary>
        /// The setter casts to T, so assigning a TInterface object of another class throws
        /// InvalidCastException; null passes the cast when T is a reference type.
        /// </summary>
        public TInterface this[int index] { get => _list[index]; set => _list[index] = (T)value; }
        public int Count => _list.Count;
        /// <summary>
        /// Comes from the wrapped list, so a view over an array reports true.
        /// </summary>
        public bool IsReadOnly => _list.IsReadOnly;
        /// <summary>
        /// Add and Insert apply the same cast as the indexer setter.
        /// </summary>
        public void Add(TInterface item) => _list.Add((T)item);
        public void Clear() => _list.Clear();
        public bool Contains(TInterface item) => IndexOf(item) >= 0;
        /// <summary>
        /// Copies in list order starting at arrayIndex; a target that is too short throws
        /// IndexOutOfRangeException after the earlier slots have been written.
        /// </summary>
        public void CopyTo(TInterface[] array, int arrayIndex) { foreach (var item in _list) array[arrayIndex++] = item; }
        /// <summary>
        /// An iterator: items are read from _list only as enumeration proceeds, each converted
        /// implicitly to TInterface.
        /// </summary>
        public IEnumerator<TInterface> GetEnumerator() { foreach (var item in _list) yield return item; }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
        /// <summary>
        /// Three cases: a T is searched for in the list; null searches for default(T), which is
        /// null for reference types; any other TInterface object cannot be in a list of T and gives
        /// -1. For example, a different class implementing IUsuarioDTO gives -1, so Contains is
        /// false and Remove does nothing.
        /// </summary>
        public int IndexOf(TInterface item) => item is T t ? _list.IndexOf(t) : item == null ? _list.IndexOf(default) : -1;
        public void Insert(int index, TInterface item) => _list.Insert(index, (T)item);
        /// <summary>
        /// Removes only the first match that IndexOf finds, and reports whether one existed.
        /// </summary>
        public bool Remove(TInterface item) { var index = IndexOf(item); if (index >= 0) _list.RemoveAt(index); return index >= 0; }
        public void RemoveAt(int index) => _list.RemoveAt(index);
    }
}
