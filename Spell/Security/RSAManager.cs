using System;
using System.Runtime.InteropServices;

namespace Spell.Security
{
    internal partial class RSAManager : IDisposable
    {
        /** Converts a key string to an mpuint struct
         * @param keyStr [in]: keyString
         * $returns nonzero on success
         */
        unsafe static public mpuint* loadKey(string keyStr)
        {
            return loadKey(keyStr, null);
        }

        /** Converts a key string hex to an mpuint struct
         * @param keyStr [in]: keyString
         * $returns nonzero on success
         */
        unsafe static public mpuint* loadKeyHex(string keyStr)
        {
            return loadKeyHex(keyStr, null);
        }

        unsafe static public string writeKey(mpuint* key)
        {
            return writeKey(key, null);
        }

        unsafe static public string writeKeyHex(mpuint* key)
        {
            return writeKeyHex(key, null);
        }

        /// <summary>
        /// All three pointers start null, so releaseKeys frees only what was set. releaseKeys sets
        /// them back to null, so a second Dispose frees nothing twice.
        /// </summary>
        unsafe public RSAManager()
        {
            privateKey = null;
            publicKey = null;
            modulus = null;
        }

        unsafe private void releaseKeys()
        {
            if (privateKey != null)
                freePtr(privateKey);
            privateKey = null;

            if (publicKey != null)
                freePtr(publicKey);
            publicKey = null;

            if (modulus != null)
                freePtr(modulus);
            modulus = null;
        }

        /// <summary>
        /// The manager takes ownership here because Dispose frees the pointer, so callers must not
        /// free it themselves; a key it held before is freed. The same applies to setPublicKey and
        /// setModulus.
        /// </summary>
        unsafe public void setPrivateKey(mpuint* aPrivateKey)
        {
            if (privateKey != null && privateKey != aPrivateKey)
                freePtr(privateKey);
            privateKey = aPrivateKey;
        }

        unsafe public void setPublicKey(mpuint* aPublicKey)
        {
            if (publicKey != null && publicKey != aPublicKey)
                freePtr(publicKey);
            publicKey = aPublicKey;
        }

        unsafe public void setModulus(mpuint* aModulus)
        {
            if (modulus != null && modulus != aModulus)
                freePtr(modulus);
            modulus = aModulus;
        }    

        /// <summary>
        /// Plain RSA encryption and decryption are the same modular exponentiation, so these four
        /// methods differ only in which exponent they pass with the modulus. Each call needs the
        /// modulus and the chosen key to be set.
        /// </summary>
        unsafe public uint encryptPrivate(byte[] source, byte[]* dest)
        {
            return encrypt_decryptStr(source, dest, privateKey, modulus);
        }

        unsafe public uint encryptPublic(byte[] source, byte[]* dest)
        {
            return encrypt_decryptStr(source, dest, publicKey, modulus);
        }

        unsafe public uint dencryptPublic(byte[] source, byte[]* dest)
        {
            return encrypt_decryptStr(source, dest, publicKey, modulus);
        }

        unsafe public uint dencryptPrivate(byte[] source, byte[]* dest)
        {
            return encrypt_decryptStr(source, dest, privateKey, modulus);
        }

        /// <summary>
        /// The keys are freed only when disposing is true.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                releaseKeys();
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        unsafe mpuint* privateKey;
        unsafe mpuint* publicKey;
        unsafe mpuint* modulus;
    }
}
