/*
 *	Filepath: Assets/Scripts/API/Models/detalleExportacionRequest.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Member for member the same as detalleExportacion, but a distinct type, so values must be copied
/// across one by one.
/// </summary>
[Serializable]
public class detalleExportacionRequest
{
    public int id { get; set; }
    public int idExportacion { get; set; }
    public int idTransaccion { get; set; }
}
