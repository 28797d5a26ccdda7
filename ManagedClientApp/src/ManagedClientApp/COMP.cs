using WLRemoting;

/// <summary>
/// Native allocation of the original build, over Module1.
/// </summary>
public static unsafe class COMP_new
{
    public static void* Cpp_New_Array(ulong size)
    {
        return Module1.csa(size);
    }
}

public static unsafe class COMP_delete
{
    public static void CppDelete(void* p)
    {
        Module1.delete(p);
    }

    public static void CppDeleteArray(void* p)
    {
        Module1.delete(p);
    }

    /// <summary>
    /// Frees the vector's storage; the vector itself is freed by CppDelete.
    /// </summary>
    public static void DestroyVector(std.vector* v)
    {
        Module1.delete(v->_Myfirst);
        v->_Myfirst = v->_Mylast = v->_Myend = null;
    }
}

/// <summary>
/// Prepares the process to talk to the server and to take its callbacks.
/// </summary>
public static class COMP_input
{
    public static void Initialize()
    {
        MGMTServer.RegisterChannel(0);
    }
}

public static class COMP_GetAdapter
{
    public static IServerAppObject GetServerApp()
    {
        return MGMTServer.connectToServerApp();
    }
}
