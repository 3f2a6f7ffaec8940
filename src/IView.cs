namespace Memotterun
{
    /// <summary>
    /// ViewModel から MainWindow を参照するためのインターフェース
    /// </summary>
    interface IView
    {
        MainWindow View { get; set; }
    }
}
