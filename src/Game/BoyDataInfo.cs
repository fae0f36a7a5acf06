/*
 * Plain holder of an id, a name and two picture names.
 */
namespace Game
{
    public class BoyDataInfo
    {
        public int id = 0;
        public string idolName = string.Empty;
        public string picName = string.Empty;
        public string bodyPicName = string.Empty;

    }
}
