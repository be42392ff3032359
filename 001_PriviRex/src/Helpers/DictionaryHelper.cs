/*
 * Reloads the application state dictionary from the server into the local database on a background
 * task. A successful response with data has all its translations grouped by id. Each group becomes
 * a States row that takes its Russian, Kazakh and English names from the texts at positions 0, 1
 * and 2. Old rows are deleted and new ones inserted in one transaction, which is committed only on
 * that successful path.
 */
using PriviRex.DAL;
using PriviRex.DAL.Entities;
using DTO;
using DTO.Responses;
using System.Linq ;
using Xamarin.Forms;
using System.Net.Http;
using System.Threading.Tasks;

namespace PriviRex.Helpers
{
    public class DictionaryHelper
    {

        private async Task GetStates()
        {
            await Task.Run(async () =>
            {
                var rsp = await DependencyService.Get<IRestClient>().SendAsync<SimpleResponse<LocalizationDictionary[]>>(API_URL.Dictionary_Application_States , HttpMethod.Get) ;
                if (rsp.Data != null && rsp.IsSuccess)
                {
                    var result = rsp.Data.SelectMany(u => u.Translations).GroupBy(u => u.Id).Select(u => new { Key = u.Key, Texts = u.Select(x => x.Text).ToArray() });
                    var stRep = new Repository<States>() ;
                    stRep.DeleteRange(stRep.Get());
                    stRep.Insert(result.Select(u => new States() { Code = u.Key , NameKz = u.Texts[1], NameRu = u.Texts[0], NameEn = u.Texts[2]}));
                    stRep.Commit(); 
                }
            });
        }
    }
}
