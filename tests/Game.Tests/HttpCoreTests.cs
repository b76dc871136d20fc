/*
 * Sends requests through the game's HTTP client to the local server and checks what the server
 * received and what the callbacks returned. The constructor launches the game and sets the public
 * parameters app and channel. Each test builds a request typed for the banner list through
 * Request, sends it as GET or POST, and waits in Finish until one of the two callbacks has run. It
 * then inspects the result, the failure, or the server's recorded request.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue C: HttpCore's rules, against the server stand-in (the game launched, waiting at its first dialog).</summary>
    public class HttpCoreTests : GameTest
    {
        /// <summary>
        /// The success and failure callbacks set these fields. Request clears both, so each wait
        /// sees only the current request.
        /// </summary>
        BaseModel<BannerModel> m_oResult;
        (long code, string msg)? m_oFailure;

        public HttpCoreTests()
        {
            Launch();
            HttpCore.getInstance().InitPublicParams(new Dictionary<string, string> { ["app"] = "3dtt", ["channel"] = "public" });
        }

        NetClient<BaseModel<BannerModel>>.ClientBuilder Request(string url, Dictionary<string, string> param)
        {
            m_oResult = null;
            m_oFailure = null;
            return NetClient<BaseModel<BannerModel>>.Builder().Url(url).Params(param)
                .OnSuccess(r => m_oResult = r).OnFailure((code, msg) => m_oFailure = (code, msg));
        }

        /// <summary>
        /// The test fails if neither callback runs within RunUntil's limit.
        /// </summary>
        void Finish() => Assert.True(RunUntil(() => m_oResult != null || m_oFailure != null));

        [Fact]
        public void GetSendsTheQueryWithThePublicParamsWithoutNullsAndTheRequestsOwnValueWins()
        {
            // The value contains & and =, so it must be encoded to arrive as one field. The null
            // entry is dropped, and the request's own channel replaces the public one.
            Request(ApiConst.GET_BANNER_LIST, new Dictionary<string, string> { ["a"] = "1 & b=2", ["n"] = null, ["channel"] = "own" }).Build().Get();
            Finish();
            Assert.Equal(3, m_oResult.data.list.Count);
            var sent = Requests("/getBannerList").Single();
            Assert.Equal("GET", sent.Method);
            // The fields must match exactly, so no extra public parameter and no null key were
            // sent.
            Assert.Equal(new Dictionary<string, string> { ["a"] = "1 & b=2", ["channel"] = "own", ["app"] = "3dtt" }, sent.Fields);
        }

        [Fact]
        public void PostSendsAFormAndARequestMayOptOutOfThePublicParams()
        {
            Request(ApiConst.GET_BANNER_LIST, new Dictionary<string, string> { ["a"] = "1", ["n"] = null }).Build().Post();
            Finish();
            var sent = Requests("/getBannerList").Single();
            Assert.Equal("POST", sent.Method);
            // The form pairs are sorted before comparing because their order is not fixed; the
            // public parameters are merged into the POST body too.
            Assert.Equal(new[] { "a=1", "app=3dtt", "channel=public" }, sent.Body.Split('&').OrderBy(p => p));

            // With public parameters turned off, only the request's own field is sent.
            Request(ApiConst.GET_BANNER_LIST, new Dictionary<string, string> { ["a"] = "1" }).WithPublicParams(false).Build().Post();
            Finish();
            Assert.Equal(new Dictionary<string, string> { ["a"] = "1" }, Requests("/getBannerList").Last().Fields);
        }

        [Fact]
        public void AnEmptyBodyAndAnHttpErrorAreFailures()
        {
            Request("https://YOUR_LOG_PROJECT.cn-shenzhen.log.aliyuncs.com/logstores/nginx-ingress/track", null).Build().Get();
            Finish();
            // The first call gets an empty answer and fails with the null-response code and
            // message.
            Assert.Equal((HttpError.RESPONSE_NULL_CODE, HttpError.RESPONSE_NULL_MSG), m_oFailure);

            Request("/color/color/nothing", null).Build().Post();
            Finish();
            // An unknown path answers 404. That status code reaches OnFailure and OnSuccess never
            // runs.
            Assert.Equal(404, m_oFailure.Value.code);
            Assert.Null(m_oResult);
        }
    }
}
