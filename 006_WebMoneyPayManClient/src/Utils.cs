namespace WebMoneyPayManClient
{
    public static class Utils
    {
        public static string GetAssemblyDirectory()
        {
            return DB.TransactionsCtx.AssemblyDirectory;
        }
    }
}
