using System;
using System.Threading;

namespace omnimud
{
    /// <summary>
    /// Base for work run on pool threads. The static counter is shared by every subclass.
    /// </summary>
    public abstract class CThreadWorkItem
    {
        private static int _count = 0;// Número de unidades de trabajo en esta pool de hebras
        private static bool _interrupt = false;


        /// <summary>
        /// User written work that executes in a thread pool hebra
        //Implementación específica de cada objeto que hereda de esta clase; y en el que el programador pondrá el código específico para la ejecución en el pool
        /// </summary>
        /// <param name="context"></param>
        public abstract void CallbackMethod(Object context);

        /// <summary>
        /// Returns the number of thread pool work items queued or active
        /// </summary>
        public static int Count {get{return _count;}}

        /// <summary>
        /// Returns the value of the _interrupt member.
        /// When true, the work item is asked to terminate promptly
        /// </summary>
        public static bool Interrupt
        {
            get { return _interrupt; }
        }

        /// <summary>
        /// Interlocked keeps the shared count exact when threads start or finish together. Each
        /// ThreadStart needs exactly one matching ThreadDone.
        /// </summary>
        public static void ThreadStart()
        {
            //Incrementa el contador de trabajadores de la pool
            Interlocked.Increment(ref _count);
        }

        public static void ThreadDone()
        {
            //Decrementa el contador de trabajadores de la pool
            Interlocked.Decrement(ref _count);
        }
    }//fin clase CThreadWorkItem
}
