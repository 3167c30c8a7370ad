/*
 *	Filepath: Assets/Scripts/API/Models/detalleExportacionesObrasSocialesListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Error pair plus a detalleExportacionesObrasSocialesList; each element nests an obraSocial with
/// its cantidadOrdenes, and the list stays null when unset.
/// </summary>
[Serializable]
public class detalleExportacionesObrasSocialesListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public detalleExportacionesObrasSocialesList detalleExportacionesObrasSociales { get; set; }
}
