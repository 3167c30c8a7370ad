/*
 *	Filepath: Assets/Scripts/API/Models/detalleExportacionObraSocialRequest.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Counterpart of detalleExportacionObraSocial in which the obra social is referenced by
/// idObraSocial alone, so no nested object is carried.
/// </summary>
[Serializable]
public class detalleExportacionObraSocialRequest
{
    public int id { get; set; }
    public int idExportacion { get; set; }
    public int idObraSocial { get; set; }
    public int cantidadOrdenes { get; set; }
}
