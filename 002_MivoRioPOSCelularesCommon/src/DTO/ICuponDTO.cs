/*
 * Coupon contract: id, optional description, enabled flag and image flag.
 */
namespace MivoRio.POSCelulares.Common.DTO;

public interface ICuponDTO
{
    int Id { get; set; }
    string Description { get; set; } // Optional
    bool IsEnabled { get; set; }
    bool HasImage { get; set; }
}
