namespace DataLayer.Valvovan.Repository.Implementation
{
    internal sealed class TableInfo
    {
        public string name { get; set; }
    }
}
