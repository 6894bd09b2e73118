namespace DaltaLio.Helpers.Enums
{
    /// <summary>
    /// The modules of the menus, tabs and dashboard tiles.
    /// </summary>
    public enum ModuleEnum
    {
        HR,
        Sales,
        Absence,
        Attendance,
        Reimbursement,
        Payroll,
        Calendar,
        Workforce,
        News,
        Messages,
        Resources,
        Events,
        Media
    }
}
