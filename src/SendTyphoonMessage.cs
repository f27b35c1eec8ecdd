/*
 * Stores and removes typhoon short-message records in T_TYSHORTMESSAGE after checking credentials
 * against TUSER. Both methods report their outcome through SendMessageResult: success is set to
 * true only when the store or delete succeeds, and otherwise info carries a text. Every exception
 * is caught and its message returned in info.
 */
using System;
using BELMEREL.DATATABLE;
using Oracle.ManagedDataAccess.Client;

namespace BELMEREL
{
    public class SendTyphoonMessage
    {

        /// <summary>
        /// 发送台风短信
       /// </summary>
       /// <param name="account">短信中心账户</param> 
       /// <param name="password">短信中心密码</param> 
        /// <param name="message">短信内容</param>
        /// <param name="groupId">分组编号</param>
        /// <returns></returns>
        public static SendMessageResult Send(string account, string password, string account2, string password2, string message, int groupId)
        {
            // Both the forecaster pair (account, password) and the signer pair (account2,
            // password2) must match a TUSER row by exact USERNAME and UPASSWORD before the record
            // is stored. The first failing check decides the message returned.
            try
            {
                // 首先检查账户是否存在
                var user = TUSER.Tunnel.getScalarModel("USERNAME=:USERNAME AND UPASSWORD=:UPASSWORD", new OracleParameter[] { new OracleParameter(":USERNAME", account), new OracleParameter(":UPASSWORD", password) });
                if (user == null)
                {
                    return new SendMessageResult
                    {
                        info = "预报员用户名或密码错误"
                    };
                }

                // 验证签发人来自登录系统
                user = TUSER.Tunnel.getScalarModel("USERNAME=:USERNAME AND UPASSWORD=:UPASSWORD", new OracleParameter[] { new OracleParameter(":USERNAME", account2), new OracleParameter(":UPASSWORD", password2) });
                if (user == null)
                {
                    return new SendMessageResult
                    {
                        info = "签发人用户名或密码错误"
                    };
                }

                // The record keeps account as USERNAME, which Delete later compares to decide
                // ownership, and account2 as SIGNNAME.
                T_TYSHORTMESSAGE sm = new T_TYSHORTMESSAGE { MESSAGE = message, USERNAME = account, SIGNNAME = account2, GROUPID = groupId };
                bool isSussess = T_TYSHORTMESSAGE.Tunnel.Add(sm);

                if (isSussess)
                {
                    return new SendMessageResult
                    {
                        success = true
                    };
                }
                // Reached when Add reports false without throwing.
                return new SendMessageResult
                {
                    info = "末知错误"
                };
            }
            catch (Exception ex)
            {
                return new SendMessageResult {
                    info = ex.Message
                };
            }
        }

        /// <summary>
        ///  删除台风短信
        /// </summary>
        /// <param name="keyId">记录序列号</param>
        /// <param name="account">短信中心账户</param>
        /// <param name="password">短信中心密码</param>
        /// <returns></returns>
        public static SendMessageResult Delete(int keyId,string account, string password)
        {
            // Removal requires valid credentials, an existing KEYID, and an account equal to the
            // stored USERNAME. These are checked in that order, so each failure returns its own
            // message.
            try
            {
                // 首先检查账户是否存在
                var user = TUSER.Tunnel.getScalarModel("USERNAME=:USERNAME AND UPASSWORD=:UPASSWORD", new OracleParameter[] { new OracleParameter(":USERNAME", account), new OracleParameter(":UPASSWORD", password) });
                if (user == null)
                {
                    return new SendMessageResult
                    {
                        info = "用户名或密码不正确"
                    };
                }

                // keyId is an int, so concatenating it puts only a numeric literal into the
                // condition.
                var target = T_TYSHORTMESSAGE.Tunnel.getScalarModel("KEYID=" + keyId);
                if (target == null) {
                    return new SendMessageResult
                    {
                        info = "记录不存在"
                    };
                }

                // String inequality here is ordinal and case-sensitive, so the account must match
                // USERNAME exactly as stored.
                if (target.USERNAME != account) {
                    return new SendMessageResult
                    {
                        info = "只有发布者才能删除他的记录"
                    };
                }


                int result = T_TYSHORTMESSAGE.Tunnel.Delete(target);

                // A delete count of zero falls through to the unknown-error result.
                if (result > 0)
                {
                    return new SendMessageResult
                    {
                        success = true
                    };
                }
                return new SendMessageResult
                {
                    info = "末知错误"
                };
            }
            catch (Exception ex)
            {
                return new SendMessageResult
                {
                    info = ex.Message
                };
            }
        }
    }
}
