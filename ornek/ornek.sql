-- Sample rows for the README's example, loaded by the stand-in after sql/EFatura.sql: the firm with
-- UyumSoft (2) as its provider and the stand-in's account, the dispatch-note series (3), a customer,
-- a producer, one dispatch record (FIS 1) and one producer receipt record (FIS 2) with their lines
-- and FINANS rows.
INSERT INTO FIRMASABITLERI (ID, FIRMA_UNVANI, FIRMA_VERGI_NO, E_FATURA_FIRMA, E_FATURA_FIRMA_KODU, E_FATURA_KULLANICI_ADI, E_FATURA_SIFRE, E_FATURA_TIPI, E_FATURA, E_ARSIV, E_IRSALIYE, E_FIS)
VALUES (1, 'Örnek Gıda Ltd. Şti.', '9876543210', 2, 'ORNEK', 'Uyumsoft', 'Uyumsoft', 1, 1, 0, 1, 1);
INSERT INTO E_FATURA_SERILERI (ID, SERI, FK_EBELGE_TIPI) VALUES (1, 'IRS', 3);
INSERT INTO CARI (ID, UNVAN, VERGI_NO) VALUES (1, 'Alıcı Market A.Ş.', '1234567801'), (2, 'Ahmet Çiftçi', '12345678901');
INSERT INTO FIS (ID, FK_CARI, TARIH, BELGENO) VALUES (1, 1, '2026-12-16', 'IRS'), (2, 2, '2026-12-16', 'MST');
INSERT INTO FIS_SATIR (ID, FK_FIS, URUN_ADI, MIKTAR, BIRIM, FIYAT, TUTAR)
VALUES (1, 1, 'Un 50 kg', 10, 'C62', 850, 8500), (2, 1, 'Şeker 25 kg', 4, 'C62', 900, 3600), (3, 2, 'Buğday', 1000, 'KGM', 12.5, 12500);
INSERT INTO FINANS (ID, FIS, BELGENO) VALUES (1, 1, NULL), (2, 2, NULL);
