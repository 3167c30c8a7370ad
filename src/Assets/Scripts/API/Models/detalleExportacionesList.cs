/*
 *	Filepath: Assets/Scripts/API/Models/detalleExportacionesList.cs 
 *	Generator: nJsonCSharpGen
 *	Version: 1.0.5
 */

using System;
using System.Collections.Generic;


/// <summary>
/// Adds no members; it only names List&lt;detalleExportacion&gt; as its own type.
/// </summary>
[Serializable]
public class detalleExportacionesList: List<detalleExportacion> {}
