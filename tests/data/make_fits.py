# Writes the Kepler-shaped test files with astropy (Debian's python3-astropy), not with the stub:
#   /usr/bin/python3 tests/data/make_fits.py
# Two long-cadence quarters of one star with a 1% transit every 2.5 days, and a target-pixel file
# for the first quarter whose pixel (row r, column c) at frame t holds 1000 r + 10 c + t.
import os
import numpy as np
from astropy.io import fits

here = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'kplr001234567')
cadence = 0.020433611
period, epoch, duration, depth = 2.5, 121.5, 0.12, 0.01


def primary(quarter, season):
    h = fits.Header()
    for key, value in [('EXTNAME', 'PRIMARY'), ('OBJECT', 'KIC 1234567'), ('KEPLERID', 1234567),
                       ('QUARTER', quarter), ('SEASON', season), ('SKYGROUP', 42), ('MODULE', 13),
                       ('OUTPUT', 2), ('RA_OBJ', 290.5), ('DEC_OBJ', 44.25), ('TEFF', 5778),
                       ('LOGG', 4.44), ('FEH', 0.0), ('RADIUS', 1.0), ('JMAG', 11.0),
                       ('HMAG', 10.7), ('KMAG', 10.63), ('KEPMAG', 12.5), ('AV', 0.0),
                       ('EBMINUSV', 0.0)]:
        h[key] = value
    return fits.PrimaryHDU(header=h)


def quarter_file(name, quarter, season, start, points):
    rng = np.random.default_rng(quarter)
    time = start + cadence * np.arange(points)
    phase = (time - epoch + period / 2) % period - period / 2
    transit = np.where(np.abs(phase) < duration / 2, depth, 0.0)
    trend = 1 + 0.002 * np.sin(time / 1.5)
    corrected = 10000 * (1 - transit) * (1 + 0.0001 * rng.standard_normal(points))
    raw = corrected * trend
    time[5] = np.nan
    raw[7] = np.nan
    columns = [fits.Column('TIME', 'D', array=time),
               fits.Column('SAP_FLUX', 'E', array=raw),
               fits.Column('SAP_FLUX_ERR', 'E', array=np.full(points, 1.0)),
               fits.Column('PDCSAP_FLUX', 'E', array=corrected),
               fits.Column('PDCSAP_FLUX_ERR', 'E', array=np.full(points, 1.0)),
               fits.Column('MOM_CENTR1', 'D', array=503.25 + 0.01 * np.sin(time)),
               fits.Column('MOM_CENTR2', 'D', array=702.5 + 0.01 * np.cos(time)),
               fits.Column('POS_CORR1', 'E', array=np.zeros(points)),
               fits.Column('POS_CORR2', 'E', array=np.zeros(points))]
    table = fits.BinTableHDU.from_columns(columns, name='LIGHTCURVE')
    table.header['TSTART'] = float(start)
    table.header['TSTOP'] = float(start + cadence * (points - 1))
    mask = np.array([[1, 1, 1, 1, 1, 1], [1, 3, 3, 3, 1, 1], [1, 3, 3, 3, 3, 1],
                     [1, 1, 3, 3, 1, 1], [0, 1, 1, 1, 1, 0]], dtype=np.int32)
    aperture = fits.ImageHDU(mask, name='APERTURE')
    for key, value in [('CRVAL1P', 500), ('CRVAL2P', 700), ('CRPIX1', 3.0), ('CRPIX2', 2.5),
                       ('CRVAL1', 290.5), ('CRVAL2', 44.25), ('CDELT1', -0.001106),
                       ('CDELT2', 0.001106), ('PC1_1', 0.6), ('PC1_2', -0.8), ('PC2_1', 0.8),
                       ('PC2_2', 0.6)]:
        aperture.header[key] = value
    fits.HDUList([primary(quarter, season), table, aperture]).writeto(os.path.join(here, name), overwrite=True)


quarter_file('kplr001234567-2009166043257_llc.fits', 1, 3, 120.0, 300)
quarter_file('kplr001234567-2009259160929_llc.fits', 2, 0, 130.0, 300)

frames = 20
flux = np.array([[[1000 * r + 10 * c + t for c in range(6)] for r in range(5)] for t in range(frames)], dtype=np.float32)
targets = fits.BinTableHDU.from_columns([fits.Column('TIME', 'D', array=120.0 + cadence * np.arange(frames)),
                                         fits.Column('FLUX', '30E', dim='(6,5)', array=flux)], name='TARGETTABLES')
fits.HDUList([primary(1, 3), targets]).writeto(os.path.join(here, 'kplr001234567-2009166043257_lpd-targ.fits'), overwrite=True)
