/*
 * Exposes license, model and user name as read-only strings, with Init taking a parameter string.
 * It also offers helpers for encryption, decryption and file content. IsLoadModel and Error report
 * state.
 */
namespace SELBETO
{
    public interface ILongonModel
    {
        string License
        {
            get;
        }

        string GetModel
        {
            get;
        }

        string GetUserName
        {
            get;
        }

        void Init(string param);

        string MD5Encrypt(string content,string pw);

        void ParamDecrypt(string content,string key);

        string GetFileContent(string path);

        bool IsLoadModel();

        bool Error { get; }
    }
}
