/*
 * Checks contract storage capacity and takes, releases or checks the lock on a construction
 * through server request objects. Each method creates a request, sets any ID, calls PostRequest
 * and then GetResponse, and reads Status. A non-success status is thrown as a StatusCodeException,
 * which the method's own catch gives a user-facing ErrorMessage before rethrowing it.
 * IsLockConstruction may ask the user to force-unlock a stale lock, which calls
 * UnLockConstruction. IsRemainCapacity adds the recursive size of a data directory from
 * GetDirectorySize to the server's used amount.
 */
using System;
using System.Windows.Forms;
using System.IO;
using ZENLANIX.Fleet.Forms;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// ライブラリ内サービス操作クラス
    /// </summary>
    internal class InternalServices
    {
        #region "契約容量チェック"

        /// <summary>
        /// 契約容量チェック
        /// </summary>
        /// <param name="dataPath">実施データのパス</param>
        public static bool IsRemainCapacity(string dataPath)
        {
            //  ディレクトリ内のファイルサイズの合計を取得
            var totalSize = GetDirectorySize(new DirectoryInfo(dataPath));

            // The directory is measured before this try, so file-system exceptions from
            // GetDirectorySize pass to the caller without the capacity message.
            try
            {
                using (var request = new GetAgreementCapacity())
                {
                    // PostRequest must run before GetResponse, and Status, Used and Capacity are
                    // read only after the response is received.
                    request.PostRequest();
                    request.GetResponse();
                    if (request.Status == StatusCode.Success)
                    {
                        // The upload fits only if used plus the new data stays strictly below
                        // capacity: Used 900, totalSize 50, Capacity 1000 gives 950 < 1000, so
                        // true; totalSize 100 reaches exactly 1000 and returns false.
                        return (ulong)((long)request.Used + totalSize) < request.Capacity;
                    }
                    // Throwing inside the try sends a failed status to the catch below, so it gets
                    // the same message handling as other status errors.
                    throw new StatusCodeException(request.Status);
                }
            }
            catch (StatusCodeException StatusCodeEx)
            {
                // The message ends with the status code and the server's error text, and it is
                // stored on the same exception object before that object is rethrown.
                string errorMessage = "使用容量がいっぱいです。容量の追加をお申込みください。\n"
                                            + string.Format("StatusCode = {0}\n{1}", StatusCodeEx.Code, StatusCodeEx.ErrorText);
                StatusCodeEx.ErrorMessage = errorMessage;
                throw StatusCodeEx;
            }
            catch (System.Net.WebException webEx)
            {
                // Network and unsupported-operation errors keep their type and carry no added
                // message.
                throw webEx;
            }
            catch (NotSupportedException notSpportEx)
            {
                throw notSpportEx;
            }

        }

        #endregion

        #region "工事ロック"
        /// <summary>
        /// 工事ロック
        /// </summary>
        /// <param name="constructId">工事ID</param>
        public static bool LockConstruction(uint constructId)
        {
            try
            {
                // The method returns true only on success and throws otherwise, so callers never
                // receive false.
                using (var request = new LockConstruction())
                {
                    request.ConstructId = constructId;
                    request.PostRequest();
                    request.GetResponse();
                    if (request.Status == StatusCode.Success)
                    {
                        return true;
                    }
                    throw new StatusCodeException(request.Status);
                }
            }
            catch (StatusCodeException StatusCodeEx)
            {
                string errorMessage = "工事データをロックできませんでした。\n"
                                            + string.Format("StatusCode = {0}\n{1}", StatusCodeEx.Code, StatusCodeEx.ErrorText);
                StatusCodeEx.ErrorMessage = errorMessage;
                throw StatusCodeEx;
            }
            catch (System.Net.WebException webEx)
            {
                throw webEx;
            }
            catch (NotSupportedException notSpportEx)
            {
                throw notSpportEx;
            }
        }
        #endregion

        #region "工事ロック解除"
        /// <summary>
        /// 工事ロック解除
        /// </summary>
        /// <param name="constructId">工事ID</param>
        public static bool UnLockConstruction(uint constructId)
        {
            try
            {
                // Same sequence as LockConstruction, with the same rule of returning true or
                // throwing.
                using (var request = new UnLockConstruction())
                {
                    request.ConstructId = constructId;
                    request.PostRequest();
                    request.GetResponse();
                    if (request.Status == StatusCode.Success)
                    {
                        return true;
                    }
                    throw new StatusCodeException(request.Status);
                }
            }
            catch (StatusCodeException StatusCodeEx)
            {
                string errorMessage = "工事データをロック解除できませんでした。\n"
                                            + string.Format("StatusCode = {0}\n{1}", StatusCodeEx.Code, StatusCodeEx.ErrorText);
                StatusCodeEx.ErrorMessage = errorMessage;
                throw StatusCodeEx;
            }
            catch (System.Net.WebException webEx)
            {
                throw webEx;
            }
            catch (NotSupportedException notSpportEx)
            {
                throw notSpportEx;
            }
        }

        #endregion

        #region "工事ロックチェック"
        /// <summary>
        /// 工事ロックチェック
        /// </summary>
        /// <param name="constructId">工事ID</param>
        public static bool IsLockConstruction(uint constructId)
        {
            try
            {
                using (var request = new GetLockConstruction())
                {
                    request.ConstructId = constructId;
                    request.PostRequest();
                    request.GetResponse();
                    if (request.Status == StatusCode.Success)
                    {
                        // Only a locked construction can show a dialog; an unlocked one returns
                        // false with no UI.
                        if (request.IsLock)
                        {
                            //  ロックから現在の時間が5分以上経過していれば、失われたロックの可能性があるため解除するか確認する
                            var elapsedTime = DateTime.Now - request.LockDate;
                            // Because the test is strictly greater than five minutes, a lock taken
                            // seven minutes ago prompts the user, while one exactly five minutes
                            // old does not.
                            var standardTime = new TimeSpan(0, 5, 0);
                            if (elapsedTime > standardTime)
                            {
                                // The prompt names the lock user, and Button2 (No) is the default,
                                // so pressing Enter keeps the lock.
                                var result = MessageBox.Show(string.Format("5分以上工事がロックされているため、不正なロック状態である可能性があります。\n　ロックユーザ名 : {0}\n原因としては以下が考えられます。\n・CIMPHONYとの処理が正常に終了しなかった。\n・CIMPHONYとの処理中にネットワークが切断された。\n\n強制的にロックを解除し、処理を続行しますか？", request.LockUser)
                                                                , Configuration.ServiceName
                                                                , MessageBoxButtons.YesNo
                                                                , MessageBoxIcon.Question
                                                                , MessageBoxDefaultButton.Button2);
                                if (result == DialogResult.Yes)
                                {
                                    // UnLockConstruction either returns true or throws, so this
                                    // returns false, which tells the caller the construction is
                                    // now free to use.
                                    return !UnLockConstruction(constructId);
                                }
                            }
                            // Reached when the lock is five minutes old or less, or when the user
                            // answered No; it shows the lock user and lock date, and the method
                            // then returns true.
                            ErrorMessage.CommonMessage("他のユーザーが使用中です。しばらくお待ちください。\n\n" + string.Format("ユーザー：{0}, 使用開始：{1}", request.LockUser, request.LockDate));
                        }
                        return request.IsLock;
                    }
                    throw new StatusCodeException(request.Status);
                }
            }
            catch (StatusCodeException StatusCodeEx)
            {
                string errorMessage = "工事データのロック状態を確認できませんでした。\n"
                                            + string.Format("StatusCode = {0}\n{1}", StatusCodeEx.Code, StatusCodeEx.ErrorText);
                StatusCodeEx.ErrorMessage = errorMessage;
                throw StatusCodeEx;
            }
            catch (System.Net.WebException webEx)
            {
                throw webEx;
            }
            catch (NotSupportedException notSpportEx)
            {
                throw notSpportEx;
            }
        }

        #endregion

        #region "ディレクトリ内のデータサイズ取得"

        /// <summary>
        /// ディレクトリ内のデータサイズ取得
        /// </summary>
        /// <param name="dirInfo">ディレクトリ情報</param>
        public static long GetDirectorySize(DirectoryInfo dirInfo)
        {
            //  指定されたディレクトリのフォルダを除いたファイルのサイズを合計
            long fileSizes = 0;
            // Only files directly in this directory are counted here, and their lengths are added
            // in bytes.
            foreach (FileInfo fileInfo in dirInfo.GetFiles())
            {
                fileSizes += fileInfo.Length;
            }

            //  サブディレクトリのファイルのサイズを合計（再帰的に繰り返す）
            foreach (DirectoryInfo subDirInfo in dirInfo.GetDirectories())
            {
                // Each subdirectory is summed by a recursive call, so nesting at any depth is
                // included; an empty directory adds 0.
                fileSizes += GetDirectorySize(subDirInfo);
            }

            // The total is the byte count of every file under dirInfo, not including the size of
            // directory entries themselves.
            return fileSizes;
        }

        #endregion
    }
}
