/*
 * Runs one trigger's handler as a thread-pool work item. The context must be a
 * ThreadTriggerCallbackParam; any other object is ignored. The trigger is flagged as executing and
 * the pool counter is raised around the call to fn.Main.
 */
using System;
using System.Threading;

namespace omnimud
{
    public class CThreadTrigger : CThreadWorkItem
    {
        public struct ThreadTriggerCallbackParam
        {
            public CTrigger trigger;
            public CTriggerFunctions fn;
            public string[] incognitas;
            public string FullCommand;
        }

        public override void CallbackMethod(object context)
        {
            if(context is ThreadTriggerCallbackParam)
            {
                ThreadTriggerCallbackParam param = (ThreadTriggerCallbackParam)context;
                try
                {
                    ThreadStart();
                    param.trigger.IsExecutting = true;
                    param.fn.Main(param.incognitas,param.FullCommand);
                }
                catch (ObjectDisposedException){return;}
                finally
                {
                    // The finally block always undoes both changes: the counter drops and
                    // IsExecutting clears. This holds even after the ObjectDisposedException early
                    // return or any other exception, which still propagates afterwards.
                    ThreadDone();
                    param.trigger.IsExecutting = false;
                }
            }
        }//fin CallBackMethod
    }
}
