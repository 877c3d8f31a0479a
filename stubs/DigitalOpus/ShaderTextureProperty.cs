// Stand-in for Mesh Baker's DigitalOpus.MB.Core.ShaderTextureProperty: a texture property name of a shader.
namespace DigitalOpus.MB.Core
{
    public class ShaderTextureProperty
    {
        public string name;
        public bool isNormalMap;

        public ShaderTextureProperty(string n, bool norm)
        {
            name = n;
            isNormalMap = norm;
        }
    }
}
