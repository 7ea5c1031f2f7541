/*
 * The stand-in program for the two servers that can't be had here: the SQL Server stand-in
 * (TdsSunucu) and the UyumSoft service stand-in (UyumServis, hosted by SoapCore). Settings come
 * from appsettings.json, the command line (--Ayar=deger) or the environment: SqlPort, Sql (the SQL
 * files to run at start, separated by ';'), Urls, Kullanici and Sifre (the service account) and
 * EIrsaliyeKullanicilari (registered e-despatch tax numbers, separated by ',').
 */
using System;
using System.Linq;
using System.ServiceModel.Channels;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using SoapCore;
using UyumIrsaliye;
using UyumMustahsil;

namespace StandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Baslat(args).WaitForShutdown();
        }

        public static WebApplication Baslat(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            var ayarlar = builder.Configuration;
            new TdsSunucu(ayarlar.GetValue<int>("SqlPort"), ayarlar["Sql"].Split(';', StringSplitOptions.RemoveEmptyEntries));
            builder.Services.AddSoapCore();
            builder.Services.AddHttpContextAccessor();
            builder.Services.AddSingleton<UyumServis>();
            builder.Services.AddSingleton<IDespatchIntegration>(s => s.GetRequiredService<UyumServis>());
            builder.Services.AddSingleton<IBasicProducerReceiptIntegration>(s => s.GetRequiredService<UyumServis>());
            builder.Services.AddSoapMessageProcessor(async (mesaj, istek, sonraki) =>
            {
                var i = mesaj.Headers.FindHeader("Security", UyumServis.Wsse);
                if (i >= 0)
                {
                    istek.Items["UsernameToken"] = XElement.Load(mesaj.Headers.GetReaderAtHeader(i)).Elements().FirstOrDefault();
                }
                return await sonraki(mesaj);
            });
            var app = builder.Build();
            ((IApplicationBuilder)app).UseSoapEndpoint<IDespatchIntegration>("/DespatchIntegration.svc", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
            ((IApplicationBuilder)app).UseSoapEndpoint<IBasicProducerReceiptIntegration>("/BasicProducerReceiptIntegration.svc", new SoapEncoderOptions(), SoapSerializer.XmlSerializer);
            app.Start();
            return app;
        }
    }
}
