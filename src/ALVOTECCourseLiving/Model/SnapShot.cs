/*
 * The sequence number and picture URL of one courseware snapshot.
 */
namespace ALVOTECCourseLiving.Model
{
    /// <summary>
    /// 课件快照
    /// </summary>
    public class SnapShot
    {
        public int SnapshotSeq { get; set; }

        public string SnapshotPicUrl { get; set; }
    }
}
