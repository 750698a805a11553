/*
 * Abstract base for each save table. Subclasses supply the file name, defaults, JSON parsing and
 * JSON output, and the base handles the path, decryption, fallback and save registration. Init
 * reads the encrypted file from persistentDataPath and registers OnSave with DataManager. SaveMark
 * only queues a request, and the manager later calls OnSave to encrypt GetJsonData to the same
 * path. SyncFromServer reuses the read path but passes no fallback, so empty or unparsable text
 * leaves the current data as it is.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using UniFramework.Utils;

namespace BrickGame
{
    // 所有存档都必须继承此类
    public abstract class DataBase
    {
        private string m_SavePath;
        private Type m_Type;
        private DataManager m_Manager;

        protected abstract void SetInitialData();
        protected abstract string GetFileName();
        protected abstract void OnReadSucceed(string jsonStr);
        protected abstract void OnReadDataCompleted();
        
        protected abstract string GetJsonData();

        public virtual void Init(DataManager manager)
        {
            m_Manager = manager;
            
            // 读档
            m_SavePath = Application.persistentDataPath + "/" + GetFileName();
            m_Type = GetType();
            ReadData(EncryptUtil.DecryptTextFromFile(m_SavePath), SetInitialData);

            // 注册存档方法
            m_Manager.RegisterSaveFunc(m_Type, OnSave);
        }
        
        public void SyncFromServer(string encryptText)
        {
            ReadData(EncryptUtil.DecryptText(encryptText));
        }

       
        private void ReadData(string jsonStr, Action onReadFailed = null)
        {
            // 使用设定的初始值
            if(CommonUtils.IsNullOrEmpty(jsonStr))
            {   
                onReadFailed?.Invoke();
            }
            // 使用Json中的数据
            else
            {
                try
                {
                    OnReadSucceed(jsonStr);
                }
                catch(Exception e)
                {       
                    // On a parse failure the defaults are applied before the error is logged, and
                    // OnReadDataCompleted still runs below.
                    onReadFailed?.Invoke();
                    Debug.LogError(m_Type.Name + "反序列化失败:" + e.Message);
                }
            }
            
            OnReadDataCompleted();
        }

        // 向存档管理者发送“存档请求”
        protected void SaveMark()
        {
            m_Manager.SaveRequest(m_Type);
        }

        // 设置存档方法
        private void OnSave()
        {
            EncryptUtil.EncryptTextToFile(GetJsonData(), m_SavePath);
        }
    }
}
