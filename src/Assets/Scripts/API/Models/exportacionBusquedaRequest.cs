/*
 *	Filepath: Assets/Scripts/API/Models/exportacionBusquedaRequest.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;

/// <summary>
/// Holds only a fechaDesde and fechaHasta pair, both plain strings that are not validated here.
/// </summary>
[Serializable]
public class exportacionBusquedaRequest
{
    public string fechaDesde { get; set; }
    public string fechaHasta { get; set; }
}
