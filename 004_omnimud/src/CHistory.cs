using System.Collections.Generic;

namespace omnimud
{
    /// <summary>
    /// Clase para almacenar las órdenes de string ejecutadas en la aplicación
    /// y poder utilizarlas para las ventanas que las recojan de audio/visual
    /// </summary>
    internal class CHistory: List<string>
    {
    }
}
