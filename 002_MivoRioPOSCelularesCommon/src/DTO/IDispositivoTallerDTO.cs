/*
 * Links a string device id to a taller id and a client id.
 */
namespace MivoRio.POSCelulares.Common.DTO;

public interface IDispositivoTallerDTO
{
    string DispositivoId { get; set; }
    long TallerId { get; set; }
    long ClienteId { get; set; }
}
