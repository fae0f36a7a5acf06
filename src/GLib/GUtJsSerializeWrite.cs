namespace GLib
{
    /// <summary>
    /// Writes a request: each Serialize adds its field to JasonData, an empty object at first.
    /// </summary>
    public class GUtJsSerializeWrite : GUtJsSerializer
    {
        public GUtJsSerializeWrite()
            : base(new JSONObject(JSONObject.Type.OBJECT))
        {
        }

        public override bool WriteMode
        {
            get { return true; }
        }
    }
}
