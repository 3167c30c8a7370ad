/*
 *	Filepath: Assets/Scripts/API/Models/detalleExportacionesListResult.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// ErrorCode and ErrorMessage beside a detalleExportacionesList; that list stays null, not empty,
/// when never assigned.
/// </summary>
[Serializable]
public class detalleExportacionesListResult
{
    public int ErrorCode { get; set; }
    public string ErrorMessage { get; set; }
    public detalleExportacionesList detalleExportaciones { get; set; }
}
