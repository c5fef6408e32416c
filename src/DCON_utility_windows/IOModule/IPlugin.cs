/*
 * Contract a plugin implements: it receives the module's CIO and whether setup is offline.
 */
using System;

namespace LANNOTRA
{
    //-------------------------------------------
    // DCON Utility 找到模組後呼叫的外掛介面
    //-------------------------------------------
    public interface IPlugin
    {
        void Execute(CIO io, Boolean ifOffline);
    }
}
