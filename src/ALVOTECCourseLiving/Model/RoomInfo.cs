namespace ALVOTECCourseLiving.Model
{
    /// <summary>
    /// The room and account of this launch, filled from the launch arguments by Argument.Load;
    /// Token is set by the token refresh and RoomStatus by JoinClassroom.
    /// </summary>
    public static class RoomInfo
    {
        public static int SdkAppId { get; set; }
        public static string AccountType { get; set; }
        public static string UserId { get; set; }
        public static string UserSig { get; set; }
        public static int RoomId { get; set; }
        public static string PrivateMapKey { get; set; }
        public static string ControlRole { get; set; }
        public static string forceCheckMsg { get; set; }
        public static string SignSalt { get; set; }
        public static string ClassMode { get; set; }
        public static string Rt { get; set; }
        public static string RoomPlayerType { get; set; }
        public static string RoomType { get; set; }
        public static string Token { get; set; }
        public static int RoomStatus { get; set; }
    }
}
