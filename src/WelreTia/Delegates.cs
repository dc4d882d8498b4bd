namespace WelreTia
{
    /// <summary>
    /// 返回是否继续的委托
    /// </summary>
    /// <returns></returns>
    public delegate bool CheckDelegate();
}
