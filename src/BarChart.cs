namespace UndoIt
{
    /// <summary>
    /// One drive's bar on the home page: its space used and free.
    /// </summary>
    public class BarChart
    {
        private HardDiskSpaceUC _HardDiskSpaceUC;

        public string VolumeLable { get; set; }

        public string DiskName { get; set; }

        /// <summary>
        /// Total space, in GB.
        /// </summary>
        public double TotalSpace { get; set; }

        /// <summary>
        /// Free space, in GB.
        /// </summary>
        public double FreeSpace { get; set; }

        public double MaxWidth { get; set; }

        public double UsedWidth { get; set; }

        /// <summary>
        /// The bar's view, made on first use (on the UI thread).
        /// </summary>
        public HardDiskSpaceUC HardDiskSpaceUC
        {
            get
            {
                if (_HardDiskSpaceUC == null)
                {
                    _HardDiskSpaceUC = new HardDiskSpaceUC { DataContext = this };
                }
                return _HardDiskSpaceUC;
            }
        }
    }
}
