/*
 * Callback signature: given an encrypt flag and bytes, returns processed bytes.
 */
namespace GooglePlayGames.BasicApi {
    public delegate byte[] BufferEncrypter(bool encrypt, byte[] data);
}
