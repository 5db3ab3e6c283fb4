// Stands in for the app's backend: the user's records (the HttpUtils constant of each endpoint is
// named beside it): pages of the health records that the inquiries stored (InquiryEndpoints'
// HealthFiles, a child's too) and of the Yi readings (YiEndpoints' YiReadings), newest first,
// their deletion and their count, and the illnesses that have an inquiry.
using System.Collections.Generic;
using System.Linq;

namespace Server
{
    public partial class GameServer
    {
        void AddRecordEndpoints()
        {
            Route("/meridian/health/reports", HealthReports);                    // GETHEALTH_RESULT
            Route("/meridian/health/reports/delete", DeleteHealthReport);        // DELETE_RESULT
            Route("/meridian/yi/reports", (r, a) => Ok(Page(YiReadingsOf(a), r)));   // GET_YI_LIST
            Route("/meridian/yi/reports/delete", DeleteYiReading);               // DELETE_YI_RESULT
            Route("/meridian/health/count", (r, a) => Ok(new { report = HealthFilesOf(a).Count(), ft = YiReadingsOf(a).Count() }));  // GET_Health_Num
            // The illnesses, not the constitution (144), that have an inquiry.
            Route("/meridian/inquiry/pain-sicks", r => Ok(Illnesses.Keys.Where(id => id != 144).ToList()));  // GET_PAINSICK_LIST
        }

        /// <summary>Page "page" (from 1) of "num" items, the newest first.</summary>
        static List<T> Page<T>(IEnumerable<T> items, Request r)
        {
            return PageInOrder(items.Reverse(), r);
        }

        IEnumerable<HealthFile> HealthFilesOf(Account a)
        {
            return HealthFiles.Where(f => f.Owner == a);
        }

        IEnumerable<Dictionary<string, object>> YiReadingsOf(Account a)
        {
            return YiReadings.Where(y => (string)y["openId"] == a.Id.ToString());
        }

        /// <summary>The records of the token's account; a tourist (no token, the device's udid)
        /// has none, since only an account submits an inquiry.</summary>
        Reply HealthReports(Request r)
        {
            return Ok(Page(HealthFilesOf(Accounts.ByToken(r.Token)), r));
        }

        Reply DeleteHealthReport(Request r, Account a)
        {
            HealthFile file = HealthFilesOf(a).FirstOrDefault(f => f.id.ToString() == r.Get("id"));
            if (file == null) return Fail(CODE_FAIL, "记录不存在");
            HealthFiles.Remove(file);
            return Ok();
        }

        Reply DeleteYiReading(Request r, Account a)
        {
            Dictionary<string, object> reading = YiReadingsOf(a).FirstOrDefault(y => y["id"].ToString() == r.Get("id"));
            if (reading == null) return Fail(CODE_FAIL, "记录不存在");
            YiReadings.Remove(reading);
            return Ok();
        }
    }
}
