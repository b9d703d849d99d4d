/*
 * Collects the part entities under the active document's part tree and sends them to the system
 * command interface in batches. Each batch is a script made of a leading command, one ID pick line
 * per entity and a closing @GO. A second method sends a fixed two-command script that shows
 * blinded figures and deletes dummy figures.
 */
using System.Collections.Generic;
using System.Linq;
using sxnet;

namespace IcadCamBuilder.Services
{
    public static class BlindCommandService
    {
        /// <summary>
        /// 製図シート上の全エンティティをブラインド状態にします。
        /// </summary>
        public static void ExecuteBlindAll()
        {
            SxWF activeDoc = SxWF.getActive();
            if (activeDoc == null) return;

            SxInfPartTree rootTree = activeDoc.getInfPartTree();
            
            // Nothing is sent when there is no active document, no tree or child list, or no child
            // with an entity part.
            if (rootTree == null || rootTree.child_list == null) return;

            var allEntities = rootTree.child_list
                .Select(c => c.entpart) 
                .Where(p => p != null)
                .ToList();

            if (allEntities.Count == 0) return;

            // 100件単位でコマンドを分割して実行
            for (int i = 0; i < allEntities.Count; i += 100)
            {
                // With 250 entities the loop runs for i = 0, 100 and 200, giving batches of 100,
                // 100 and 50 pick lines.
                var batch = allEntities.Skip(i).Take(100).ToList();
                var commandList = new List<string> { ";BLDINV" };
                
                commandList.AddRange(batch.Select(p => string.Format("@ENT;@PICKID ID {0} IDEND", p.ID)));
                commandList.Add("@GO");
                
                // 配列に変換して実行引数を1つに集約
                SxSys.command(commandList.ToArray(), true);
            }
        }

        /// <summary>
        /// ブラインド図形の表示とダミー図形削除を実行します。
        /// </summary>
        public static void ExecuteBlindCancellation()
        {
            // BLDAVS：ブラインド図形を表示
            // GXDMY：ダミー図形を削除
            SxSys.command(";BLDAVS @GO\n;GXDMY", false);
        }
    }
}
